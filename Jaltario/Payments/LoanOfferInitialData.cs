/*
 * Maps a loan offer's initial data for XmlSerializer: document number and date, passport number
 * and series, tb, credit type, duration, the requested sum, name elements and contact elements.
 */
using System.Xml.Serialization;

namespace Jaltario.Payments
{
    public class LoanOfferInitialData
    {
        [XmlElement("loan")]
        public Field Loan;

        [XmlElement("passportNumber")]
        public Field PassportNumber;

        [XmlElement("passportSeries")]
        public Field PassportSeries;

        [XmlElement("tb")]
        public Field Tb;

        [XmlElement("documentNumber")]
        public Field DocumentNumber;

        [XmlElement("documentDate")]
        public Field DocumentDate;

        [XmlElement("creditType")]
        public Field CreditType;

        [XmlElement("duration")]
        public Field Duration;

        /// <summary>
        /// The sum arrives as a nested LoanSum element rather than a Field, so it stays null when
        /// the sum element is absent.
        /// </summary>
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
