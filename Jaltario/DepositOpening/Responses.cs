/*
 * Defines the XML response shapes for deposit products: the product list, the full information for
 * one product with its conditions, flags and promo code, the per-type figures, and a terms text.
 * Each type uses "response" as its root element and derives from EmptyResponse. XmlSerializer
 * fills each member from the element whose name exactly matches the one given in its attribute.
 */
using Jaltario.Common.Models;
using Jaltario.Payments.Models;
using System.Xml.Serialization;

namespace Jaltario.DepositOpening
{
    [XmlRoot("response")]
    public class DepositsProductsListResponse : EmptyResponse
    {
        [XmlArray("depositsList"), XmlArrayItem("deposit", typeof(Deposit))]
        public Deposit[] DepositsList { get; set; }
    }

    [XmlRoot("response")]
    public class DepositsProductsInfoResponse : EmptyResponse
    {
        /// <summary>
        /// The flags here are strings, unlike the integer flags in DepositConfigurations, so they
        /// keep the text exactly as sent instead of being parsed to numbers.
        /// </summary>
        [XmlArray("conditionsList"), XmlArrayItem("condition", typeof(ConditionItem))]
        public ConditionItem[] ConditionsList { get; set; }

        [XmlElement("incomingTransactions")]
        public string IncomingTransactions { get; set; }

        /// <summary>
        /// The element name is matched literally and is spelled differently from minAdditionalFee
        /// in DepositsProductsTypeInfoResponse; changing either string changes which XML element
        /// fills the member.
        /// </summary>
        [XmlArray("minAditionalFee"), XmlArrayItem("currencyList", typeof(CurrencyListItem))]
        public CurrencyListItem[] MinAditionalFee { get; set; }

        [XmlElement("frequencyAdd")]
        public string FrequencyAdd { get; set; }

        [XmlElement("debitTransactions")]
        public string DebitTransactions { get; set; }

        [XmlElement("frequencyPercent")]
        public string FrequencyPercent { get; set; }

        [XmlElement("percentOrder")]
        public string PercentOrder { get; set; }

        [XmlElement("incomeOrder")]
        public string IncomeOrder { get; set; }

        [XmlElement("renewals")]
        public string Renewals { get; set; }

        [XmlElement("promocode")]
        public PromoCode PromoCode { get; set; }
    }

    [XmlRoot("response")]
    public class DepositsProductsTypeInfoResponse : EmptyResponse
    {
        [XmlElement("interestRate")]
        public string InterestRate;

        [XmlElement("depositSubType")]
        public string DepositSubType;

        [XmlElement("minAdditionalFee")]
        public string MinAdditionalFee;

        [XmlElement("minDepositBalance")]
        public string MinDepositBalance;
    }

    [XmlRoot("response")]
    public class TermsResponse : EmptyResponse
    {
        [XmlElement("text")]
        public string Text { get; set; }
    }
}
