/*
 * Reply confirming an application registration: a nullable loginCompleted, null when absent, and
 * the confirmation details in ConfirmInfo.
 */
using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    [XmlRoot("response")]
    public class RegisterAppConfirmResponse : EmptyResponse
    {
        [XmlElement("loginCompleted")]
        public bool? LoginCompleted;

        [XmlElement("confirmInfo")]
        public ConfirmInfo ConfirmInfo;

        
    }
}
