/*
 * Describes for XmlSerializer the XML of an account-opening claim and its nested period block.
 * AccountOpeningClaimInitialData holds one Field per child element, except period, which is read
 * into a PeriodFilds object whose four children carry the term type and the day, month and year
 * counts. Element names are matched exactly and case-sensitively, so renaming a C# field does not
 * change the accepted XML, but editing an attribute string does. Elements not present leave their
 * fields null.
 */
using System.Xml.Serialization;

namespace Jaltario.Payments
{
    public class AccountOpeningClaimInitialData
    {
        [XmlElement("documentNumber")]
        public Field DocumentNumber;

        [XmlElement("documentDate")]
        public Field DocumentDate;

        [XmlElement("depositName")]
        public Field DepositName;

        [XmlElement("openDate")]
        public Field OpenDate;

        [XmlElement("toResourceCurrency")]
        public Field ToResourceCurrency;

        [XmlElement("needInitialFee")]
        public Field NeedInitialFee;

        [XmlElement("withMinimumBalance")]
        public Field WithMinimumBalance;

        [XmlElement("isPension")]
        public Field IsPension;

        [XmlElement("buyAmount")]
        public Field BuyAmount;

        [XmlElement("exactAmount")]
        public Field ExactAmount;

        [XmlElement("minDepositBalance")]
        public Field MinDepositBalance;

        [XmlElement("fromResource")]
        public Field FromResource;

        [XmlElement("course")]
        public Field Course;

        [XmlElement("sellAmount")]
        public Field SellAmount;

        [XmlElement("operationCode")]
        public Field OperationCode;

        /// <summary>
        /// The only nested member of the claim; XmlSerializer expects period to hold termType and
        /// the periodDays, periodMonths and periodYears children, and builds a PeriodFilds from
        /// them.
        /// </summary>
        [XmlElement("period")]
        public PeriodFilds Period;

        [XmlElement("closingDate")]
        public Field ClosingDate;

        [XmlElement("interestRate")]
        public Field InterestRate;

        [XmlElement("depositId")]
        public Field DepositId;

        [XmlElement("depositGroup")]
        public Field DepositGroup;

        [XmlElement("depositType")]
        public Field DepositType;

        [XmlElement("depositSubType")]
        public Field DepositSubType;

        [XmlElement("minAdditionalFee")]
        public Field MinAdditionalFee;

        [XmlElement("percentTransferSource")]
        public Field PercentTransferSource;

        [XmlElement("percentTransferCardSource")]
        public Field PercentTransferCardSource;

        [XmlElement("targetId")]
        public Field TargetId;

        [XmlElement("segment")]
        public Field Segment;

        [XmlElement("usePromoRate")]
        public Field UsePromoRate;
    }

    /// <summary>
    /// In this code it is referenced only from AccountOpeningClaimInitialData.Period; each member
    /// may be absent on its own, leaving that Field null.
    /// </summary>
    public class PeriodFilds
    {
        [XmlElement("termType")]
        public Field TermType;

        [XmlElement("periodDays")]
        public Field PeriodDays;

        [XmlElement("periodMonths")]
        public Field PeriodMonths;

        [XmlElement("periodYears")]
        public Field PeriodYears;
    }
}
