/*
 * Reply to self-registration: status, a captcha or confirmation stage, confirmation info and the
 * registration id as text; loginCompleted reads as false when its element is missing.
 */
using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    [XmlRoot("response")]
    public class SelfRegistrationResponse : EmptyResponse
    {
        [XmlElement("loginCompleted")]
        public bool LoginCompleted;

        [XmlElement("captchaRegistrationStage")]
        public CaptchaRegistrationStage CaptchaRegistrationStage;

        [XmlElement("confirmRegistrationStage")]
        public ConfirmRegistrationStage ConfirmRegistrationStage;

        [XmlElement("confirmInfo")]
        public ConfirmInfo ConfirmInfo;

        [XmlElement("registrationId")]
        public string RegistrationId;
    }
}
