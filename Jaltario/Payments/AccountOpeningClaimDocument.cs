/*
 * Gives XmlSerializer the XML layout of an account-opening claim: deposit type and name, dates,
 * currency, the funding source with exchange figures, rate and fee limits, and where interest is
 * transferred. Every member is a Field, so each element's inner shape is set by Field alone. Any
 * element missing from the input stays null after deserialization, so readers must check before
 * use.
 */
using System.Xml.Serialization;

namespace Jaltario.Payments
{
    public class AccountOpeningClaimDocument
    {
        /// <summary>
        /// Declared first, so depositSubType is written before documentNumber when serialized.
        /// </summary>
        [XmlElement("depositSubType")]
        public Field DepositSubType;
        [XmlElement("documentNumber")]
        public Field DocumentNumber;
        [XmlElement("documentDate")]
        public Field DocumentDate;
        [XmlElement("depositName")]
        public Field DepositName;
        [XmlElement("openDate")]
        public Field OpenDate;
        [XmlElement("closingDate")]
        public Field ClosingDate;
        [XmlElement("toResourceCurrency")]
        public Field ToResourceCurrency;
        [XmlElement("needInitialFee")]
        public Field NeedInitialFee;
        [XmlElement("withMinimumBalance")]
        public Field WithMinimumBalance;
        [XmlElement("minDepositBalance")]
        public Field MinDepositBalance;
        [XmlElement("fromResource")]
        public Field FromResource;
        /// <summary>
        /// buyAmount, sellAmount and exactAmount are independent elements; nothing here keeps them
        /// consistent with course.
        /// </summary>
        [XmlElement("buyAmount")]
        public Field BuyAmount;
        [XmlElement("course")]
        public Field Course;
        [XmlElement("standartCourse")]
        public Field StandartCourse;
        [XmlElement("gain")]
        public Field Gain;
        [XmlElement("sellAmount")]
        public Field SellAmount;
        [XmlElement("exactAmount")]
        public Field ExactAmount;
        [XmlElement("interestRate")]
        public Field InterestRate;
        [XmlElement("minAdditionalFee")]
        public Field MinAdditionalFee;
        [XmlElement("operationCode")]
        public Field OperationCode;
        /// <summary>
        /// Same two element names as in AccountChangeInterestDestinationClaimDocument, so both
        /// documents share this part of their XML.
        /// </summary>
        [XmlElement("percentTransferSource")]
        public Field PercentTransferSource;
        [XmlElement("percentTransferCardSource")]
        public Field PercentTransferCardSource;
    }
}
