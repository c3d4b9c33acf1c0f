/*
 * Reply to an application registration. Besides the status it may carry a captcha stage, a
 * confirmation stage with its identifiers, confirmation info and registration parameters such as
 * the minimum PIN length; loginCompleted is false when absent.
 */
using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    [XmlRoot("response")]
    public class RegisterAppResponse : EmptyResponse
    {
        [XmlElement("loginCompleted")]
        public bool LoginCompleted;

        [XmlElement("captchaRegistrationStage")]
        public CaptchaRegistrationStage CaptchaRegistrationStage;

        [XmlElement("confirmRegistrationStage")]
        public ConfirmRegistrationStage ConfirmRegistrationStage;

        [XmlElement("confirmInfo")]
        public ConfirmInfo ConfirmInfo;

        [XmlElement("registrationParameters")]
        public RegistrationParameters RegistrationParameters;

    }
}
