/*
 * Gives XmlSerializer the shape of an account-closing payment's initial data: each listed child
 * element fills its own Field, while target is read into a TargetInfo object.
 */
using System.Xml.Serialization;

namespace Jaltario.Payments
{
    public class AccountClosingPaymentInitialData
    {
        [XmlElement("documentNumber")]
        public Field DocumentNumber;

        [XmlElement("documentDate")]
        public Field DocumentDate;

        [XmlElement("fromResource")]
        public Field FromResource;

        [XmlElement("toResource")]
        public Field ToResource;

        [XmlElement("closingDate")]
        public Field ClosingDate;

        [XmlElement("operationCode")]
        public Field OperationCode;

        [XmlElement("chargeOffAmount")]
        public Field ChargeOffAmount;

        [XmlElement("course")]
        public Field Course;

        [XmlElement("destinationAmount")]
        public Field DestinationAmount;

        [XmlElement("standartCourse")]
        public Field StandartCourse;

        [XmlElement("gain")]
        public Field Gain;

        [XmlElement("writeDownOperations")]
        public Field WriteDownOperations;

        /// <summary>
        /// Unlike the other members this is a TargetInfo, so the target element is read as a nested
        /// structure; when the element is absent the field stays null.
        /// </summary>
        [XmlElement("target")]
        public TargetInfo Target;
    }
}
