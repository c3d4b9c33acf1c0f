/*
 * XML shape of an auto-subscription closing document, reusing BankDetails for the receiver and
 * AutoSubParameters under the element name autoSubDetails.
 */
using System.Xml.Serialization;

namespace Jaltario.Payments
{
    public class CloseAutoSubscriptionDocument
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
