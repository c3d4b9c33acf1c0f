/*
 * Groups a client's cards, accounts and loans, each read from a wrapper element with repeated
 * child elements. Each array setter also announces its matching visibility string, which a view
 * can bind to by name to show or collapse that section.
 */
using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    public class Products : ModelBase
    {
        private CardAgreement[] _cards;
        private AccountAgreement[] _accounts;
        private LoanAgreement[] _loans;

        [XmlArray("cards")]
        [XmlArrayItem("card", typeof(CardAgreement))]
        public CardAgreement[] Cards
        {
            get { return _cards; }
            set
            {
                // Array equality is by reference, so only assigning a different array object
                // raises notifications.
                if (Equals(_cards, value)) return;
                _cards = value;
                // The visibility string has no setter of its own and changes only through this
                // property, so its notification must be raised here.
                NotifyOfPropertyChange("CardsIsVisible");
                NotifyOfPropertyChange();
            }
        }

        [XmlArray("accounts")]
        [XmlArrayItem("account", typeof(AccountAgreement))]
        public AccountAgreement[] Accounts
        {
            get { return _accounts; }
            set
            {
                if (Equals(_accounts, value)) return;
                _accounts = value;
                NotifyOfPropertyChange("AccountsIsVisible");
                NotifyOfPropertyChange();
            }
        }

        [XmlArray("loans")]
        [XmlArrayItem("loan", typeof(LoanAgreement))]
        public LoanAgreement[] Loans
        {
            get { return _loans; }
            set
            {
                if (Equals(_loans, value)) return;
                _loans = value;
                NotifyOfPropertyChange("LoansIsVisible");
                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// Only null collapses a section; an empty array, as read from an empty cards element,
        /// still gives Visible.
        /// </summary>
        public string CardsIsVisible => Cards == null ? "Collapsed" : "Visible";

        public string AccountsIsVisible => Accounts == null ? "Collapsed" : "Visible";

        public string LoansIsVisible => Loans == null ? "Collapsed" : "Visible";
    }
}
