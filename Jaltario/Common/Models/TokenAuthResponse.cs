/*
 * Reply to token authentication, shaped like the PIN-creation reply: a nullable loginCompleted, an
 * optional agreement-choice stage, the person, and two flags that read as false when absent.
 */
using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    [XmlRoot("response")]
    public class TokenAuthResponse : EmptyResponse
    {
        [XmlElement("loginCompleted")]
        public bool? LoginCompleted;

        [XmlElement("chooseAgreementStage")]
        public ChooseAgreementStage ChooseAgreementStage;

        [XmlElement("chooseRegionStage")]
        public bool ChooseRegionStage;

        [XmlElement("person")]
        public PersonType Person;

        [XmlElement("isLightSchemeERIB")]
        public bool IsLightSchemeERIB;
    }
}
