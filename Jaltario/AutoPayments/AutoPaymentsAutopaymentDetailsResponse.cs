/*
 * Maps a response root carrying the receiver name, requisite name and value, amount, payment
 * resource and nested autoPaymentParameters, all as plain auto-properties without change
 * notification.
 */
using System.Xml.Serialization;
using Jaltario.Common.Models;

namespace Jaltario.AutoPayments
{
    [XmlRoot("response")]
	public class AutoPaymentsAutopaymentDetailsResponse : EmptyResponse
	{
        [XmlElement("receiverName")]
	    public string ReceiverName { get; set; }
        [XmlElement("requisiteName")]
        public string RequisiteName { get; set; }
        [XmlElement("requisite")]
        public string Requisite { get; set; }
        [XmlElement("amount")]
        public Money Amount { get; set; }
        [XmlElement("paymentResource")]
        public string PaymentResource { get; set; }
        [XmlElement("autoPaymentParameters")]
        public AutoPaymentParameters AutoPaymentParameters { get; set; }
	}
}
