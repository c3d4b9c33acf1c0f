/*
 * Defines the XML tree for creating an auto subscription: the document carries receiver, source
 * and payment details plus AutoSubParameters. That block may hold two AutoSubDetails children,
 * always and invoice, besides name, type, commission and dates. The close and edit documents reuse
 * AutoSubParameters under the element name autoSubDetails rather than autoSubParameters.
 */
using System;
using System.Xml.Serialization;

namespace Jaltario.Payments
{
    public class CreateAutoSubscriptionDocument
    {
        [XmlElement("receiver")]
        public Receiver Receiver;
        [XmlElement("fromResource")]
        public Field FromResource;
        [XmlElement("paymentDetails")]
        public PaymentDetails PaymentDetails;
        [XmlElement("autoSubParameters")]
        public AutoSubParameters AutoSubParameters;
    }

    public class AutoSubParameters 
    {
        [XmlElement("name")]
        public Field Name;
        [XmlElement("type")]
        public Field Type;
        /// <summary>
        /// always and invoice share AutoSubDetails; either or both may be absent and then stay
        /// null.
        /// </summary>
        [XmlElement("always")]
        public AutoSubDetails Always;
        [XmlElement("invoice")]
        public AutoSubDetails Invoice;
        [XmlElement("commission")]
        public Field Commission;
        [XmlElement("commissionCurrency")]
        public Field CommissionCurrency;
        [XmlElement("isWithCommission")]
        public Field IsWithCommission;
        /// <summary>
        /// startDate and nextPayDate exist both here and inside each AutoSubDetails block, as
        /// separate values.
        /// </summary>
        [XmlElement("startDate")]
        public Field StartDate;
        [XmlElement("nextPayDate")]
        public Field NextPayDate;
        [XmlElement("updateDate")]
        public Field UpdateDate;
    }

    public class AutoSubDetails 
    {
        [XmlElement("eventType")]
        public Field EventType;
        [XmlElement("amount")]
        public Field Amount;
        [XmlElement("startDate")]
        public Field StartDate;
        [XmlElement("nextPayDate")]
        public Field NextPayDate;
    }
}
