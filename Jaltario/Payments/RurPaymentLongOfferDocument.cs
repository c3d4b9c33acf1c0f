/*
 * Holds the XML form of a Rur long-offer payment document. Only the number and date are plain
 * Field values, while the receiver, bank, payment and long-offer details are nested types that
 * XmlSerializer reads.
 */
using System.Xml.Serialization;

namespace Jaltario.Payments
{
    public class RurPaymentLongOfferDocument
    {
        [XmlElement("documentNumber")]
        public Field DocumentNumber;

        [XmlElement("documentDate")]
        public Field DocumentDate;

        [XmlElement("receiver")]
        public RpLongOfferInitDataAndDocumentReceiver Receiver;

        [XmlElement("bank")]
        public Bank Bank;

        [XmlElement("paymentDetails")]
        public LongOfferPaymentDetails PaymentDetails;

        [XmlElement("longOfferDetails")]
        public LongOfferDetails LongOfferDetails;
    }
}
