/*
 * Maps the XML of an interest-destination change claim onto public Field members that
 * XmlSerializer fills by exact, case-sensitive element name; an absent element leaves its field
 * null.
 */
using System.Xml.Serialization;

namespace Jaltario.Payments
{
    public class AccountChangeInterestDestinationClaim
    {
        [XmlElement("documentNumber")]
        public Field DocumentNumber;

        [XmlElement("documentDate")]
        public Field DocumentDate;

        [XmlElement("accountId")]
        public Field AccountId;

        [XmlElement("percentTransferSource")]
        public Field PercentTransferSource;

        [XmlElement("percentTransferCardSource")]
        public Field PercentTransferCardSource;
    }
}
