/*
 * Maps the XML of this long-offer payment: document data, receiver sub-type, a receiver block,
 * bank, payment details, and the LongOfferDetails tree shared with the internal long-offer
 * payment.
 */
using System.Xml.Serialization;

namespace Jaltario.Payments
{
    public class RurPaymentLongOfferInitialData
    {
        [XmlElement("documentNumber")]
        public Field DocumentNumber;

        [XmlElement("documentDate")]
        public Field DocumentDate;

        [XmlElement("receiverSubType")]
        public Field ReceiverSubType;

        [XmlElement("receiver")]
        public RpLongOfferInitDataAndDocumentReceiver Receiver;

        [XmlElement("bank")]
        public Bank Bank;

        [XmlElement("paymentDetails")]
        public LongOfferPaymentDetails PaymentDetails;

        [XmlElement("longOfferDetails")]
        public LongOfferDetails LongOfferDetails;
    }

    /// <summary>
    /// The receiver's name arrives both as separate surname, firstName and patrName Fields and as a
    /// single fio Field; the class keeps them independent and derives neither from the other.
    /// </summary>
    public class RpLongOfferInitDataAndDocumentReceiver
    {
        [XmlElement("account")]
        public Field Account;

        [XmlElement("accountCurrency")]
        public Field AccountCurrency;

        [XmlElement("surname")]
        public Field Surname;

        [XmlElement("firstName")]
        public Field FirstName;

        [XmlElement("patrName")]
        public Field PatrName;

        [XmlElement("inn")]
        public Field Inn;

        [XmlElement("address")]
        public Field Address;

        [XmlElement("fio")]
        public Field Fio;
    }
}
