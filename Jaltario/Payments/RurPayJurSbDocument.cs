/*
 * Describes a legal-entity payment read by XmlSerializer: the document holds the receiver, source,
 * rate, details and extra data, and the receiver nests its name fields and bank details.
 */
using System.Xml.Serialization;
using Jaltario.Core;

namespace Jaltario.Payments
{
    public class RurPayJurSbDocument
    {
        [XmlElement("receiver")] public Receiver Receiver;
        [XmlElement("fromResource")] public Field FromResource;
        [XmlElement("course")] public Field Course;
        [XmlElement("paymentDetails")] public PaymentDetails PaymentDetails;
        /// <summary>
        /// Kept as raw text; a missing element leaves null.
        /// </summary>
        [XmlElement("additionData")] public string AdditionData;
    }

    public class Receiver
    {
        [XmlElement("description")]
        public Field Description;
        [XmlElement("name")]
        public Field Name;
        [XmlElement("serviceName")]
        public Field ServiceName;
        [XmlElement("receiverName")]
        public Field ReceiverName;
        [XmlElement("bankDetails")] 
        public BankDetails BankDetails;
    }
}
