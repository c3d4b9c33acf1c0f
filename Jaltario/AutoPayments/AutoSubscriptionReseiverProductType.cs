/*
 * Lists the products a receiver payment can be drawn from, as four XML wrapper arrays of cards,
 * accounts, loans and imaccounts. Unlike the other models it uses plain auto-properties with no
 * base class, so replacing an array raises no change notification.
 */
using System.Xml.Serialization;
using Jaltario.Common.Models;

namespace Jaltario.AutoPayments
{
    public class AutoSubscriptionReseiverProductType
    {
        [XmlArray("cards")]
        [XmlArrayItem("card", typeof(Card))]
        public Card[] Cards { get; set; }

        [XmlArray("accounts")]
        [XmlArrayItem("account", typeof(Account))]
        public Account[] Accounts { get; set; }

        [XmlArray("loans")]
        [XmlArrayItem("loan", typeof(Loan))]
        public Loan[] Loans { get; set; }

        [XmlArray("imaccounts")]
        [XmlArrayItem("imaccount", typeof(ImAccount))]
        public ImAccount[] ImAccounts { get; set; }
    }
}
