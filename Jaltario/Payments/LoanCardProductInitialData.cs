/*
 * Gives XmlSerializer the flat layout of a loan-card product's initial data: income and loan,
 * limit bounds, grace-period terms, card product id, document number and date, yearly payments
 * with their currencies, amount and currency, name fields and contact fields. It has no nested
 * types; each child element fills exactly one Field and an absent element leaves it null.
 */
using System.Xml.Serialization;

namespace Jaltario.Payments
{
    public class LoanCardProductInitialData
    {
        [XmlElement("income")]
        public Field Income;

        [XmlElement("loan")]
        public Field Loan;

        [XmlElement("changeDate")]
        public Field ChangeDate;

        /// <summary>
        /// minLimit, maxLimit and maxLimitInclude are three independent Fields; nothing in this
        /// class checks that the minimum is below the maximum or interprets the include flag.
        /// </summary>
        [XmlElement("minLimit")]
        public Field MinLimit;

        [XmlElement("maxLimit")]
        public Field MaxLimit;

        [XmlElement("maxLimitInclude")]
        public Field MaxLimitInclude;

        [XmlElement("additionalTerms")]
        public Field AdditionalTerms;

        [XmlElement("gracePeriodDuration")]
        public Field GracePeriodDuration;

        [XmlElement("gracePeriodInterestRate")]
        public Field GracePeriodInterestRate;

        [XmlElement("cardProductId")]
        public Field CardProductId;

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
        /// The contact elements from homePhone to freeTime use the same names as in
        /// LoanOfferInitialData and LoanProductInitialData.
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
}
