/*
 * Maps the full product list response into typed arrays for cards, accounts, loans, im-accounts
 * and targets. Each XML wrapper element holds items named card, account, loan, ima and target.
 */
using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    [XmlRoot("response")]
    public class ProductsListResponse : EmptyResponse
    {
        [XmlArray("cards")]
        [XmlArrayItem("card", typeof(Card))]
        public Card[] Cards;

        [XmlArray("accounts")]
	    [XmlArrayItem("account", typeof(Account))]
        public Account[] Accounts;

	    [XmlArray("loans")]
        [XmlArrayItem("loan", typeof(Loan))]
        public Loan[] Loans;

        [XmlArray("imaccounts")]
        [XmlArrayItem("ima", typeof(ImAccount))]
        public ImAccount[] ImAccounts;

        [XmlArray("targets")]
        [XmlArrayItem("target", typeof(Target))]
        public Target[] Targets;
    }
}
