/*
 * Maps an autopayment details response: receiver, requisite name and value, acceptance date kept
 * as raw text, floor limit as Money, and payment resource.
 */
using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    [XmlRoot("response")]
    public class AutopaymentsInfoResponse : EmptyResponse
    {
        [XmlElement("receiverName")]
        public string ReceiverName;

        [XmlElement("requisiteName")]
        public string RequisiteName;

        [XmlElement("requisite")]
        public string Requisite;

        [XmlElement("dateAccepted")]
        public string DateAccepted;

        [XmlElement("floorLimit")]
        public Money FloorLimit;

        [XmlElement("paymentResource")]
        public string PaymentResource;
    }
}
