/*
 * Maps a response root with a nested receiver, payment details and auto-subscription details, plus
 * a payment resource string; the receiver element binds to the property spelled Reseiver.
 */
using System.Xml.Serialization;
using Jaltario.Common.Models;

namespace Jaltario.AutoPayments
{
    [XmlRoot("response")]
    public class AutoSubscriptionAutoPaymentsDetailsResponse : EmptyResponse
    {
        [XmlElement("receiver")]
        public AutoSubscriptionAutoPaymentReseiver Reseiver { get; set; }
        [XmlElement("paymentResource")]
        public string PaymentResource { get; set; }
        [XmlElement("paymentDetails")]
        public AutoSubscriptionPaymentDetails PaymentDetails { get; set; }
        [XmlElement("autoSubDetails")]
        public AutoSubscriptionAutoSubDetails AutoSubDetails { get; set; }

    }
}
