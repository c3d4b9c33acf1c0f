/*
 * Reply to PIN creation: loginCompleted is nullable so an absent element stays null, while
 * chooseRegionStage and isLightSchemeERIB fall back to false when missing; an agreement-choice
 * stage and the person may follow.
 */
using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    [XmlRoot("response")]
    public class CreatePinResponse : EmptyResponse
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
