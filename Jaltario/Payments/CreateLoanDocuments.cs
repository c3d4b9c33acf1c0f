/*
 * Defines XML layouts for four loan documents: two for credit cards and two for loans. The card
 * documents carry rate, first- and next-year payments with their currencies, amount and the
 * applicant's name; LoanCardOfferDocument adds offerType, place and duration, while
 * LoanCardProductDocument adds phones, email and freeTime. The two loan documents hold the same
 * members, a credit type, a LoanSum, a duration, the name and contact elements, but declare sum
 * and duration in opposite order, so their serialized element order differs.
 */
using System.Xml.Serialization;

namespace Jaltario.Payments
{
    /// <summary>
    /// Unlike the product variant it has no contact elements; place and duration appear only in
    /// this card document.
    /// </summary>
    public class LoanCardOfferDocument
    {
        [XmlElement("documentNumber")]
        public Field DocumentNumber;
        [XmlElement("documentDate")]
        public Field DocumentDate;
        [XmlElement("offerType")]
        public Field OfferType;
        [XmlElement("creditCard")]
        public Field CreditCard;
        [XmlElement("interestRate")]
        public Field InterestRate;
        /// <summary>
        /// Each payment has its own currency element, so firstYearPayment and nextYearPayment are
        /// paired with currencies independently.
        /// </summary>
        [XmlElement("firstYearPayment")]
        public Field FirstYearPayment;
        [XmlElement("firstYearPaymentCurrency")]
        public Field FirstYearPaymentCurrency;
        [XmlElement("nextYearPayment")]
        public Field NextYearPayment;
        [XmlElement("nextYearPaymentCurrency")]
        public Field NextYearPaymentCurrency;
        [XmlElement("amount")]
        public Field Amount;
        [XmlElement("currency")]
        public Field Currency;
        /// <summary>
        /// The name is split into surName, firstName and patrName; XML element names are
        /// case-sensitive, so input must match these spellings exactly.
        /// </summary>
        [XmlElement("surName")]
        public Field SurName;
        [XmlElement("firstName")]
        public Field FirstName;
        [XmlElement("patrName")]
        public Field PatrName;
        [XmlElement("place")]
        public Field Place;
        [XmlElement("duration")]
        public Field Duration;
    }

    /// <summary>
    /// Same card fields as LoanCardOfferDocument minus offerType, place and duration, plus the
    /// contact block.
    /// </summary>
    public class LoanCardProductDocument
    {
        [XmlElement("documentNumber")]
        public Field DocumentNumber;
        [XmlElement("documentDate")]
        public Field DocumentDate;
        [XmlElement("creditCard")]
        public Field CreditCard;
        [XmlElement("interestRate")]
        public Field InterestRate;
        [XmlElement("firstYearPayment")]
        public Field FirstYearPayment;
        [XmlElement("firstYearPaymentCurrency")]
        public Field FirstYearPaymentCurrency;
        [XmlElement("nextYearPayment")]
        public Field NextYearPayment;
        [XmlElement("nextYearPaymentCurrency")]
        public Field NextYearPaymentCurrency;
        [XmlElement("amount")]
        public Field Amount;
        [XmlElement("currency")]
        public Field Currency;
        [XmlElement("surName")]
        public Field SurName;
        [XmlElement("firstName")]
        public Field FirstName;
        [XmlElement("patrName")]
        public Field PatrName;
        /// <summary>
        /// homePhone through freeTime use the same element names as in both loan documents.
        /// </summary>
        [XmlElement("homePhone")]
        public Field HomePhone;
        [XmlElement("workPhone")]
        public Field WorkPhone;
        [XmlElement("mobilePhone")]
        public Field MobilePhone;
        [XmlElement("email")]
        public Field Email;
        [XmlElement("freeTime")]
        public Field FreeTime;
    }

    /// <summary>
    /// Sum is a LoanSum rather than a Field, so its inner XML follows that type.
    /// </summary>
    public class LoanProductDocument 
    {
        [XmlElement("documentNumber")]
        public Field DocumentNumber;
        [XmlElement("documentDate")]
        public Field DocumentDate;
        [XmlElement("creditType")]
        public Field CreditType;
        /// <summary>
        /// Declared before duration, so sum is written first; LoanOfferDocument writes them the
        /// other way round.
        /// </summary>
        [XmlElement("sum")]
        public LoanSum Sum;
        [XmlElement("duration")]
        public Field Duration;
        [XmlElement("surName")]
        public Field SurName;
        [XmlElement("firstName")]
        public Field FirstName;
        [XmlElement("patrName")]
        public Field PatrName;
        [XmlElement("homePhone")]
        public Field HomePhone;
        [XmlElement("workPhone")]
        public Field WorkPhone;
        [XmlElement("mobilePhone")]
        public Field MobilePhone;
        [XmlElement("email")]
        public Field Email;
        [XmlElement("freeTime")]
        public Field FreeTime;
    }

    /// <summary>
    /// Same members as LoanProductDocument; only the declaration order of duration and sum differs.
    /// </summary>
    public class LoanOfferDocument 
    {
        [XmlElement("documentNumber")]
        public Field DocumentNumber;
        [XmlElement("documentDate")]
        public Field DocumentDate;
        [XmlElement("creditType")]
        public Field CreditType;
        [XmlElement("duration")]
        public Field Duration;
        [XmlElement("sum")]
        public LoanSum Sum;
        [XmlElement("surName")]
        public Field SurName;
        [XmlElement("firstName")]
        public Field FirstName;
        [XmlElement("patrName")]
        public Field PatrName;
        [XmlElement("homePhone")]
        public Field HomePhone;
        [XmlElement("workPhone")]
        public Field WorkPhone;
        [XmlElement("mobilePhone")]
        public Field MobilePhone;
        [XmlElement("email")]
        public Field Email;
        [XmlElement("freeTime")]
        public Field FreeTime;
    }
}
