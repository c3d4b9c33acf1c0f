/*
 * Gives XmlSerializer the XML shape of a payment that moves funds from one resource to another,
 * with closing date, rate, gain, amounts, operation code and a nested target. Each element name is
 * fixed by its attribute, so the C# field names can change without altering the XML. Elements
 * absent from the input leave their fields null after reading.
 */
using System.Xml.Serialization;

namespace Jaltario.Payments
{
    public class AccountClosingPaymentDocument
    {
        [XmlElement("documentNumber")]
        public Field DocumentNumber;
        [XmlElement("documentDate")]
        public Field DocumentDate;
        [XmlElement("fromResource")]
        public Field FromResource;
        [XmlElement("toResource")]
        public Field ToResource;
        /// <summary>
        /// course and standartCourse are separate elements carried as given; nothing here relates
        /// them to gain or to the two amounts.
        /// </summary>
        [XmlElement("course")]
        public Field Course;
        [XmlElement("standartCourse")]
        public Field StandartCourse;
        [XmlElement("gain")]
        public Field Gain;
        [XmlElement("closingDate")]
        public Field ClosingDate;
        [XmlElement("chargeOffAmount")]
        public Field ChargeOffAmount;
        [XmlElement("destinationAmount")]
        public Field DestinationAmount;
        [XmlElement("writeDownOperations")]
        public Field WriteDownOperations;
        [XmlElement("operationCode")]
        public Field OperationCode;
        /// <summary>
        /// The only member not typed Field, so its inner XML follows TargetInfo.
        /// </summary>
        [XmlElement("target")]
        public TargetInfo Target;
    }
}
