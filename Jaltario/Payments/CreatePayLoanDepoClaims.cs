/*
 * Defines XML for the payment details shared by other documents and for simple payment forms: a
 * template amount, an internal transfer, a loan payment and a payment to a receiver.
 * PaymentDetails is reused by the auto-payment, auto-subscription and JurPaymentDocument types, so
 * a change to it alters all of their XML.
 */
using Jaltario.Common.Models;
using Jaltario.Payments;
using System.Xml.Serialization;

namespace Jaltario.Payments
{
    public class PaymentDetails
    {
        /// <summary>
        /// Written as an externalFields wrapper holding one field element per item; a null array
        /// omits the wrapper, an empty array writes it empty.
        /// </summary>
        [XmlArray("externalFields")]
        [XmlArrayItem("field", typeof(Field))]
        public Field[] ExternalFields;
        [XmlElement("operationCode")]
        public Field OperationCode;
        [XmlElement("commission")]
        public Money Commission;
        /// <summary>
        /// The XML name is buyAmount although the field is BuyAmmount; the attribute decides the
        /// name.
        /// </summary>
        [XmlElement("buyAmount")]
        public Field BuyAmmount;
        [XmlElement("ground")]
        public Field Ground;
        [XmlElement("taxPayment")]
        public Field TaxPayment;
        [XmlElement("promoCode")]
        public Field PromoCode;
    }
    public class TemplatePayDocumet
    {
        [XmlElement("amount")]
        public Field Amount;
    }
    /// <summary>
    /// Like IMAPaymentDocument but with a Money commission instead of exactAmount, and no document
    /// number or date.
    /// </summary>
    public class InternalPaymentDocument
    {
        [XmlElement("fromResource")]
        public Field FromResource;
        [XmlElement("toResource")]
        public Field ToResource;
        [XmlElement("course")]
        public Field Course;
        [XmlElement("standartCourse")]
        public Field StandartCourse;
        [XmlElement("gain")]
        public Field Gain;
        [XmlElement("buyAmount")]
        public Field BuyAmount;
        [XmlElement("sellAmount")]
        public Field SellAmount;
        [XmlElement("commission")]
        public Money Commission;
        [XmlElement("operationCode")]
        public Field OperationCode;
    }
    public class LoanPaymentDocument
    {
        [XmlElement("loan")]
        public Field Loan;
        [XmlElement("fromResource")]
        public Field FromResource;
        [XmlElement("amount")]
        public Field Amount;
    }
    /// <summary>
    /// The same receiver, fromResource and paymentDetails elements as CreateAutoPaymentDocument,
    /// plus a number and date.
    /// </summary>
    public class JurPaymentDocument
    {
        [XmlElement("documentNumber")]
        public Field DocumentNumber;
        [XmlElement("documentDate")]
        public Field DocumentDate;
        [XmlElement("receiver")]
        public Receiver Receiver;
        [XmlElement("fromResource")]
        public Field FromResource;
        [XmlElement("paymentDetails")]
        public PaymentDetails PaymentDetails;
    }
}
