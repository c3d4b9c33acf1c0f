/*
 * Gives XmlSerializer the XML shape of a claim with a document number, a date, and
 * percentTransferSource and percentTransferCardSource elements, each a Field.
 */
using System.Xml.Serialization;

namespace Jaltario.Payments
{
    public class AccountChangeInterestDestinationClaimDocument
    {
        [XmlElement("documentNumber")]
        public Field DocumentNumber;
        [XmlElement("documentDate")]
        public Field DocumentDate;
        [XmlElement("percentTransferSource")]
        public Field PercentTransferSource;
        [XmlElement("percentTransferCardSource")]
        public Field PercentTransferCardSource;
    }
}
