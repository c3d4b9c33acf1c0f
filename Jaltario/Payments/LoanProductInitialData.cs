/*
 * Maps a loan product's initial data for XmlSerializer, carrying the same name and contact
 * elements as LoanOfferInitialData plus changeDate, creditKind and productId, but no passport or
 * tb elements.
 */
using System.Xml.Serialization;

namespace Jaltario.Payments
{
    public class LoanProductInitialData
    {
        [XmlElement("loan")]
        public Field Loan;

        [XmlElement("changeDate")]
        public Field ChangeDate;

        [XmlElement("creditKind")]
        public Field CreditKind;

        [XmlElement("productId")]
        public Field ProductId;

        [XmlElement("documentNumber")]
        public Field DocumentNumber;

        [XmlElement("documentDate")]
        public Field DocumentDate;

        [XmlElement("creditType")]
        public Field CreditType;

        /// <summary>
        /// As in the loan offer, the sum is a nested LoanSum read from the sum element; here it is
        /// declared before duration, which sets the order XmlSerializer writes them in.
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
}
