/*
 * Reply to a login by identifier, covering each possible next step: agreement choice,
 * confirmation, region choice, a contacts message, the person and login data. Nullable
 * loginCompleted and isAfterRegistration stay null when their elements are absent, while
 * chooseRegionStage becomes false.
 */
using System;
using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    [XmlRoot("response")]
    public class LoginGuidResponse : EmptyResponse
    {
        [XmlElement("loginCompleted")]
        public bool? LoginCompleted;

        [XmlElement("chooseAgreementStage")]
        public ChooseAgreementStage ChooseAgreementStage;

        [XmlElement("confirmStage")]
        public ConfirmStage ConfirmStage;

        [XmlElement("chooseRegionStage")]
        public Boolean ChooseRegionStage;

        [XmlElement("contactsMessage")]
        public string ContactsMessage;

        [XmlElement("person")]
        public PersonType Person;

        [XmlElement("loginData")]
        public LoginData LoginData;

        [XmlElement("isAfterRegistration")]
        public bool? IsAfterRegistration;
    }
}
