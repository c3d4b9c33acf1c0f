/*
 * Maps the XML of an IMA opening claim document through XmlSerializer. Each public Field is filled
 * from the child element named in its attribute and stays null when that element is missing.
 * Unlike the check classes, this type has no base class. It groups document data, purchase terms,
 * source and office details.
 */
using System.Xml.Serialization;

namespace Jaltario.Payments
{
    public class IMAOpeningClaimDocument
    {
        [XmlElement("documentNumber")]
        public Field DocumentNumber;

        [XmlElement("documentDate")]
        public Field DocumentDate;

        [XmlElement("toAccount")]
        public Field ToAccount;

        [XmlElement("openingDate")]
        public Field OpeningDate;

        [XmlElement("buyCurrency")]
        public Field BuyCurrency;

        [XmlElement("buyAmount")]
        public Field BuyAmount;

        [XmlElement("course")]
        public Field Course;

        [XmlElement("standartCourse")]
        public Field StandartCourse;

        [XmlElement("gain")]
        public Field Gain;

        [XmlElement("fromResource")]
        public Field FromResource;

        [XmlElement("sellAmount")]
        public Field SellAmount;

        [XmlElement("operationCode")]
        public Field OperationCode;

        [XmlElement("officeName")]
        public Field OfficeName;

        [XmlElement("officeAddress")]
        public Field OfficeAddress;
    }
}
