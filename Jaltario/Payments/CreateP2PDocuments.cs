/*
 * Defines XML for two payments. RurPaymentDocument describes a transfer to a receiver given by
 * account or phone, with bank info, amounts, commission, fund flags and a message that may appear
 * under either of two element names. IMAPaymentDocument describes a resource-to-resource exchange
 * with buy, sell and exact amounts, course, standartCourse and gain.
 */
using Jaltario.Common.Models;
using System.Xml.Serialization;

namespace Jaltario.Payments
{
    public class RurPaymentDocument
    {
        [XmlElement("documentNumber")]
        public Field DocumentNumber;
        [XmlElement("documentDate")]
        public Field DocumentDate;
        [XmlElement("receiverAccount")]
        public Field ReceiverAccount;
        [XmlElement("receiverPhone")]
        public Field ReceiverPhone;
        [XmlElement("receiverName")]
        public Field ReceiverName;
        [XmlElement("receiverINN")]
        public Field ReceiverInn;
        [XmlElement("receiverAddress")]
        public Field ReceiverAddress;
        /// <summary>
        /// BankInfo here, not the BankDetails used by the auto-subscription documents.
        /// </summary>
        [XmlElement("bankInfo")]
        public BankInfo BankInfo;
        [XmlElement("fromResource")]
        public Field FromResource;
        [XmlElement("sellAmount")]
        public Field SellAmount;
        [XmlElement("sellCurrency")]
        public Field SellCurrency;
        [XmlElement("buyAmount")]
        public Field BuyAmount;
        /// <summary>
        /// Commission is Money while sellAmount and buyAmount are Field.
        /// </summary>
        [XmlElement("commission")]
        public Money Commission;
        [XmlElement("operationCode")]
        public Field OperationCode;
        [XmlElement("admissionDate")]
        public Field AdmissionDate;
        /// <summary>
        /// Message is written as messageToReceiver or ground depending on MessageChoiceType, and
        /// reading either name fills Message and sets MessageChoiceType to match; set both together
        /// when building a document.
        /// </summary>
        [XmlChoiceIdentifier("MessageChoiceType")]
        [XmlElement("messageToReceiver"), XmlElement("ground")]        
        public Field Message;
        [XmlElement("messageToReceiverStatus")]
        public Field MessageToReceiverStatus;
        [XmlElement("isFundPayment")]
        public Field IsFundPayment;
        [XmlElement("fundResponseId")]
        public Field FundResponseId;        
        /// <summary>
        /// XmlIgnore keeps the selector out of the XML; it only picks the element name for Message.
        /// </summary>
        [XmlIgnore]
        public MessageChoiceType MessageChoiceType;
    }

    /// <summary>
    /// Shares course, standartCourse and gain with InternalPaymentDocument, adds exactAmount and a
    /// number and date, but has no commission.
    /// </summary>
    public class IMAPaymentDocument
    {
        [XmlElement("documentNumber")]
        public Field DocumentNumber;
        [XmlElement("documentDate")]
        public Field DocumentDate;
        [XmlElement("fromResource")]
        public Field FromResource;
        [XmlElement("toResource")]
        public Field ToResource;
        [XmlElement("buyAmount")]
        public Field BuyAmount;
        [XmlElement("sellAmount")]
        public Field SellAmount;
        [XmlElement("exactAmount")]
        public Field ExactAmount;
        [XmlElement("course")]
        public Field Course;
        [XmlElement("standartCourse")]
        public Field StandartCourse;
        [XmlElement("gain")]
        public Field Gain;
        [XmlElement("operationCode")]
        public Field OperationCode;
    }
}
