/*
 * Defines the XML for an internal long-offer payment: a numbered, dated document holding a payment
 * block and a schedule block. LongOfferPaymentDetails carries source and target, amounts with
 * currency, percent, rate, commission, operation code, ground and admission date.
 * LongOfferDocumentDetails carries start and end dates, event type, first payment date, priority,
 * sum type, a sum-modify flag and a pay-day description.
 */
using Jaltario.Common.Models;
using System.Xml.Serialization;

namespace Jaltario.Payments
{
    public class InternalPaymentLongOfferDocument
    {
        [XmlElement("documentNumber")]
        public Field DocumentNumber;
        [XmlElement("documentDate")]
        public Field DocumentDate;
        [XmlElement("paymentDetails")]
        public LongOfferPaymentDetails PaymentDetails;
        [XmlElement("longOfferDetails")]
        public LongOfferDocumentDetails LongOfferDetails;
    }

    public class LongOfferPaymentDetails
    {
        [XmlElement("fromResource")]
        public Field FromResource;
        [XmlElement("toResource")]
        public Field ToResource;
        [XmlElement("sellAmount")]
        public Field SellAmount;
        [XmlElement("buyAmount")]
        public Field BuyAmount;
        [XmlElement("buyAmountCurrency")]
        public Field BuyAmountCurrency;
        /// <summary>
        /// The element name is Percent with a capital P; XML names are case-sensitive, so a
        /// lowercase percent element would not be read into this field.
        /// </summary>
        [XmlElement("Percent")]
        public Field Percent;
        [XmlElement("course")]
        public Field Course;
        /// <summary>
        /// The only Money-typed member of this block; all others are Field.
        /// </summary>
        [XmlElement("commission")]
        public Money Commission; 
        [XmlElement("operationCode")]
        public Field OperationCode;
        [XmlElement("ground")]
        public Field Ground;
        [XmlElement("admissionDate")]
        public Field AdmissionDate;
    }

    /// <summary>
    /// Every member is optional on read: an element missing from the input leaves its field null.
    /// </summary>
    public class LongOfferDocumentDetails
    {
        [XmlElement("startDate")]
        public Field StartDate;
        [XmlElement("endDate")]
        public Field EndDate;
        [XmlElement("eventType")]
        public Field EventType;
        [XmlElement("firstPaymentDate")]
        public Field FirstPaymentDate;
        [XmlElement("priority")]
        public Field Priority;
        [XmlElement("sumType")]
        public Field SumType;
        [XmlElement("isSumModify")]
        public Field IsSumModify;
        [XmlElement("payDayDescription")]
        public Field PayDayDescription;
    }
}
