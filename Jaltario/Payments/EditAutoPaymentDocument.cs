/*
 * Defines XML for editing an auto payment: flat receiver, source, requisite and amount elements
 * plus an EditAutoPaymentParameters block. That block holds an execution event type, a name and
 * three optional variants, periodic, reduseOfBalance and byInvoice, each with its own small class
 * rather than the shared AutoPaymentDetails.
 */
using System.Xml.Serialization;

namespace Jaltario.Payments
{
    public class EditAutoPaymentDocument
    {
        [XmlElement("receiverName")]
        public Field ReceiverName;
        [XmlElement("fromResource")]
        public Field FromResource;
        [XmlElement("requisiteName")]
        public Field RequisiteName;
        [XmlElement("requisite")]
        public Field Requisite;
        [XmlElement("amount")]
        public Field Amount;
        [XmlElement("autoPaymentParameters")]
        public EditAutoPaymentParameters AutoPaymentParameters;
    }

    public class EditAutoPaymentParameters
    {
        [XmlElement("executionEventType")]
        public Field ExecutionEventType;
        /// <summary>
        /// A property rather than a field; XmlSerializer maps it the same way because it is public
        /// with a getter and setter.
        /// </summary>
        [XmlElement("periodic")]
        public EditAutoPaymentParametersPeriodic Periodic { get; set; }
        [XmlElement("reduseOfBalance")]
        public EditAutoPaymentParametersReduseOfBalance ReduseOfBalance;
        [XmlElement("byInvoice")]
        public EditAutoPaymentParametersByInvoice ByInvoice;
        [XmlElement("autoPaymentName")]
        public Field AutoPaymentName;
    }
    public class EditAutoPaymentParametersPeriodic
    {
        [XmlElement("autoPaymentStartDate")]
        public Field AutoPaymentStartDate;
        [XmlElement("firstPaymentDate")]
        public Field FirstPaymentDate;
    }
    /// <summary>
    /// Uses autoPaymentFloorLimit where AutoPaymentDetails uses floorLimit, so XML for one class
    /// does not fill the other.
    /// </summary>
    public class EditAutoPaymentParametersReduseOfBalance
    {
        [XmlElement("autoPaymentFloorLimit")]
        public Field AutoPaymentFloorLimit;
        [XmlElement("autoPaymentTotalAmountLimit")]
        public Field AutoPaymentTotalAmountLimit;
    }
    /// <summary>
    /// Carries only the floor limit; no total-limit element is mapped for byInvoice.
    /// </summary>
    public class EditAutoPaymentParametersByInvoice
    {
        [XmlElement("autoPaymentFloorLimit")]
        public Field AutoPaymentFloorLimit;
    }
}
