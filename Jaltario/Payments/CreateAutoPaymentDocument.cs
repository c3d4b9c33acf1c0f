/*
 * Defines the XML tree for creating an auto payment: the document holds receiver, source and
 * payment details, plus AutoPaymentParameters. That block carries a type, a name, a first payment
 * date and up to five AutoPaymentDetails slots, one per schedule element. All five slots share one
 * class, so onceInMonth and byInvoice, for example, accept the same set of children.
 */
using System.Xml.Serialization;

namespace Jaltario.Payments
{
    public class CreateAutoPaymentDocument
    {
        [XmlElement("receiver")]
        public Receiver Receiver;
        [XmlElement("fromResource")]
        public Field FromResource;
        [XmlElement("paymentDetails")]
        public PaymentDetails PaymentDetails;
        [XmlElement("autoPaymentParameters")]
        public AutoPaymentParameters AutoPaymentParameters;
    }

    /// <summary>
    /// Any subset of the five slots may be present; nothing here ties autoPaymentType to the slot
    /// that is filled, and absent slots stay null.
    /// </summary>
    public class AutoPaymentParameters 
    {
        [XmlElement("autoPaymentType")]
        public Field AutoPaymentType;
        [XmlElement("onceInYear")]
        public AutoPaymentDetails OnceInYear;
        [XmlElement("onceInQuarter")]
        public AutoPaymentDetails OnceInQuarter;
        [XmlElement("onceInMonth")]
        public AutoPaymentDetails OnceInMonth;
        [XmlElement("reduseOfBalance")]
        public AutoPaymentDetails ReduseOfBalance;
        [XmlElement("byInvoice")]
        public AutoPaymentDetails ByInvoice;
        [XmlElement("autoPaymentName")]
        public Field AutoPaymentName;
        /// <summary>
        /// firstPaymentDate also appears inside each AutoPaymentDetails; the two are read and
        /// written independently.
        /// </summary>
        [XmlElement("firstPaymentDate")]
        public Field FirstPaymentDate;
    }

    /// <summary>
    /// Shared by all five slots; fields left null are omitted when written, so a slot writes only
    /// what was set.
    /// </summary>
    public class AutoPaymentDetails 
    {
        [XmlElement("autoPaymentStartDate")]
        public Field AutoPaymentStartDate;
        [XmlElement("firstPaymentDate")]
        public Field FirstPaymentDate;
        [XmlElement("month")]
        public Field Month;
        [XmlElement("months")]
        public Field Months;
        [XmlElement("floorLimit")]
        public Field FloorLimit;
        [XmlElement("maxSum")]
        public Field MaxSum;
        [XmlElement("autoPaymentTotalAmountLimit")]
        public Field AutoPaymentTotalAmountLimit;
    }
}
