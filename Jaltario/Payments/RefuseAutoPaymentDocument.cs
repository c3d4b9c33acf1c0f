/*
 * Flat XML shape of an auto-payment refusal: card, receiver, requisite, amount, event type, limits
 * with currencies, start date and name, all as Field elements.
 */
using System.Xml.Serialization;

namespace Jaltario.Payments
{
    public class RefuseAutoPaymentDocument
    {
        [XmlElement("card")]
        public Field Card;
        [XmlElement("receiverName")]
        public Field ReceiverName;
        [XmlElement("requisite")]
        public Field Requisite;
        [XmlElement("amount")]
        public Field Amount;
        [XmlElement("executionEventType")]
        public Field ExecutionEventType;
        /// <summary>
        /// Each limit has its own currency element, unlike
        /// EditAutoPaymentParametersReduseOfBalance, which carries the limits without currency.
        /// </summary>
        [XmlElement("autoPaymentFloorLimit")]
        public Field AutoPaymentFloorLimit;
        [XmlElement("autoPaymentFloorCurrency")]
        public Field AutoPaymentFloorCurrency;
        [XmlElement("autoPaymentTotalAmountLimit")]
        public Field AutoPaymentTotalAmountLimit;
        [XmlElement("autoPaymentTotalAmountCurrency")]
        public Field AutoPaymentTotalAmountCurrency;
        [XmlElement("autoPaymentStartDate")]
        public Field AutoPaymentStartDate;
        [XmlElement("autoPaymentName")]
        public Field AutoPaymentName;
    }
}
