/*
 * Maps the initial data of an IMA opening claim for XmlSerializer: single values arrive as Field
 * elements, while the office list is read as a repeated structure.
 */
using System.Xml.Serialization;
using Jaltario.Ima;

namespace Jaltario.Payments
{
    public class IMAOpeningClaimInitialData
    {
        [XmlElement("documentNumber")]
        public Field DocumentNumber;

        [XmlElement("documentDate")]
        public Field DocumentDate;

        [XmlElement("imaId")]
        public Field IMAId;

        [XmlElement("imaName")]
        public Field IMAName;

        [XmlElement("imaType")]
        public Field IMAType;

        [XmlElement("imaSubType")]
        public Field IMASubType;

        [XmlElement("openingDate")]
        public Field OpeningDate;

        [XmlElement("buyCurrency")]
        public Field BuyCurrency;

        [XmlElement("buyAmount")]
        public Field BuyAmount;

        [XmlElement("course")]
        public Field Course;

        [XmlElement("fromResource")]
        public Field FromResource;

        [XmlElement("sellCurrency")]
        public Field SellCurrency;

        [XmlElement("sellAmount")]
        public Field SellAmount;

        [XmlElement("exactAmount")]
        public Field ExactAmount;

        [XmlElement("operationCode")]
        public Field OperationCode;

        /// <summary>
        /// XmlArray plus XmlArrayItem mean a wrapper offices element holding one office element per
        /// entry; with no wrapper the array stays null, and with an empty wrapper it becomes a
        /// zero-length array.
        /// </summary>
        [XmlArray("offices")]
        [XmlArrayItem("office")]
        public Office[] Offices;

        /// <summary>
        /// officeName and officeAddress sit beside the offices list as separate single Fields, so
        /// they are filled independently of the array.
        /// </summary>
        [XmlElement("officeName")]
        public Field OfficeName;

        [XmlElement("officeAddress")]
        public Field OfficeAddress;

        [XmlElement("tb")]
        public Field Tb;

        [XmlElement("osb")]
        public Field Osb;

        [XmlElement("vsp")]
        public Field Vsp;

        [XmlElement("defaultLocaleImaName")]
        public Field DefaultLocaleImaName;
    }
}
