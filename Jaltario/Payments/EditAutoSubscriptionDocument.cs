/*
 * XML shape of an auto-subscription edit, with the same members and child element names as
 * CloseAutoSubscriptionDocument.
 */
using System.Xml.Serialization;

namespace Jaltario.Payments
{
    public class EditAutoSubscriptionDocument
    {
        [XmlElement("receiver")]
        public BankDetails Receiver;
        [XmlElement("fromResource")]
        public Field FromResource;
        [XmlElement("paymentDetails")]
        public PaymentDetails PaymentDetails;
        [XmlElement("autoSubDetails")]
        public AutoSubParameters AutoSubDetails;
    }
}
