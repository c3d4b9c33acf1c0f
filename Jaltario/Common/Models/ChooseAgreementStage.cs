/*
 * Models the stage where a person chooses among agreements: the person's profile, and an array
 * read from an "agreements" wrapper whose items are "agreement" elements.
 */
using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    public class ChooseAgreementStage : ModelBase
    {
        private PersonType person;
        private Agreement[] agreements;

        [XmlElement("person")]
        public PersonType Person
        {
            get { return person; }
            set
            {
                if (Equals(person, value))
                    return;
                person = value;
                NotifyOfPropertyChange("Person");
            }
        }

        [XmlArray("agreements")]
        [XmlArrayItem("agreement", typeof(Agreement))]
        public Agreement[] Agreements
        {
            get { return agreements; }
            set
            {
                // For arrays, Equals compares references, so assigning a new array with the same
                // contents still notifies.
                if (Equals(agreements, value))
                    return;
                agreements = value;
                NotifyOfPropertyChange("Agreements");
            }
        }
    }
}
