/*
 * Lists, for XmlSerializer, the flat set of Field elements that make up a loan-card offer's
 * initial data: offer identifiers, the tb, osb and vsp elements, document number and date, card
 * pricing, amount and currency, and the surName, firstName and patrName elements. There are no
 * nested types, so each element maps straight to one field and missing ones stay null.
 */
using System.Xml.Serialization;

namespace Jaltario.Payments
{
    public class LoanCardOfferInitialData
    {
        [XmlElement("loan")]
        public Field Loan;

        [XmlElement("offerId")]
        public Field OfferId;

        [XmlElement("changeLimit")]
        public Field ChangeLimit;

        [XmlElement("idWay")]
        public Field IdWay;

        [XmlElement("tb")]
        public Field Tb;

        [XmlElement("osb")]
        public Field Osb;

        [XmlElement("vsp")]
        public Field Vsp;

        [XmlElement("passportNumber")]
        public Field PassportNumber;

        [XmlElement("offerType")]
        public Field OfferType;

        [XmlElement("documentNumber")]
        public Field DocumentNumber;

        [XmlElement("documentDate")]
        public Field DocumentDate;

        [XmlElement("creditCard")]
        public Field CreditCard;

        [XmlElement("interestRate")]
        public Field InterestRate;

        /// <summary>
        /// Each yearly payment has a paired currency element read as a separate Field, so an amount
        /// and its currency can be present or absent independently.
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
}
