/*
 * Holds one account as read from XML and drives its display text. Each setter returns early on an
 * unchanged value. Otherwise it raises change notifications for its own property and for every
 * derived property built from it: Id feeds ProductId and StatisticId, Name and CloseDate feed
 * CloseDateString, Rate feeds RateString, and State feeds StateString. The derived strings are
 * worked out on first read and cached in underscore fields. Only the State setter clears its
 * cache, so the next StateString read works out the text again.
 */
using System;
using Jaltario.Common.Utils;
using Jaltario.Core;
using Jaltario.GeneralGroups;

namespace Jaltario.Common.Models
{
    public class Account: ModelBase, IProduct, IArrestedProduct, IStatisticItem
    {
        /// <summary>
        /// Backing cache for ProductId, filled the first time ProductId is read.
        /// </summary>
        string _productId;
        private string id;

        [System.Xml.Serialization.XmlElementAttribute("id")]
        public string Id {
            get { return this.id; }
            set
            {
                // string.Equals is null-safe on both sides, so assigning null over null also
                // returns early and raises nothing.
                if (string.Equals(this.id, value)) return;
                this.id = value;
                // ProductId and StatisticId are built from Id, so bindings on them are told to
                // refresh along with Id.
                NotifyOfPropertyChange("ProductId");
                NotifyOfPropertyChange("StatisticId");
                NotifyOfPropertyChange("Id");
            }
        }

        private string name;

        [System.Xml.Serialization.XmlElementAttribute("name")]
        public string Name {
            get { return this.name; }
            set
            {
                if (string.Equals(this.name, value)) return;
                this.name = value;
                // Name takes part in the savings-keyword test inside CloseDateString, so a rename
                // notifies that property too.
                NotifyOfPropertyChange("CloseDateString");
                NotifyOfPropertyChange("Name");
            }
        }

        private string rate;

        [System.Xml.Serialization.XmlElementAttribute("rate")]
        public string Rate {
            get { return this.rate; }
            set
            {
                if (string.Equals(this.rate, value)) return;
                this.rate = value;
                // RateString is formatted from Rate, so bindings on it are told to refresh.
                NotifyOfPropertyChange("RateString");
                NotifyOfPropertyChange("Rate");
            }
        }

        private string closeDate;

        [System.Xml.Serialization.XmlElementAttribute("closeDate")]
        public string CloseDate {
            get { return this.closeDate; }
            set
            {
                if (string.Equals(this.closeDate, value)) return;
                this.closeDate = value;
                NotifyOfPropertyChange("CloseDateString");
                NotifyOfPropertyChange("CloseDate");
            }
        }

        private string smsName;

        [System.Xml.Serialization.XmlElementAttribute("smsName")]
        public string SmsName {
            get { return this.smsName; }
            set
            {
                if (string.Equals(this.smsName, value)) return;
                this.smsName = value;
                NotifyOfPropertyChange("SmsName");
            }
        }

        private string number;

        [System.Xml.Serialization.XmlElementAttribute("number")]
        public string NumberNative {
            get { return this.number; }
            set
            {
                if (string.Equals(this.number, value)) return;
                this.number = value;
                NotifyOfPropertyChange("NumberNative");
            }
        }

        private Money balance;

        [System.Xml.Serialization.XmlElementAttribute("balance")]
        public Money Balance {
            get { return this.balance; }
            set
            {
                // object.Equals(a, b) is true when both are null and false when only one is;
                // otherwise it calls a.Equals(b).
                if (object.Equals(this.balance, value)) return;
                this.balance = value;
                NotifyOfPropertyChange("Balance");
            }
        }

        private EnumHolder<AccountState> state;

        [System.Xml.Serialization.XmlElementAttribute("state")]
        public EnumHolder<AccountState> State {
            get { return this.state; }
            set
            {
                if (object.Equals(this.state, value)) return;
                this.state = value;
                // Clearing the cache makes the next StateString read map the new state instead of
                // returning the old text.
                this._stateString = null;
                NotifyOfPropertyChange("StateString");
                NotifyOfPropertyChange("State");
            }
        }

        private Money availCash;

        [System.Xml.Serialization.XmlElementAttribute("availcash")]
        public Money AvailCash {
            get { return this.availCash; }
            set
            {
                if (object.Equals(this.availCash, value)) return;
                this.availCash = value;
                NotifyOfPropertyChange("AvailCash");
            }
        }

        private BoolHolder arrested;

        [System.Xml.Serialization.XmlElementAttribute("arrested")]
        public BoolHolder Arrested {
            get { return this.arrested; }
            set
            {
                if (object.Equals(this.arrested, value)) return;
                this.arrested = value;
                NotifyOfPropertyChange("Arrested");
            }
        }

        /// <summary>
        /// Built once and cached. For example, Id "123" gives "account:123", and a null Id gives
        /// "account:".
        /// </summary>
        public string ProductId => _productId
            ?? (_productId = "account:" + Id);

        public ProductType ProductType => ProductType.accounts;

        /// <summary>
        /// Reuses ProductId, so statistics and product lookups share one key for the account.
        /// </summary>
        public string StatisticId => ProductId;
        
        string _closeDateString;
        public string CloseDateString
        {
            get
            {
                // A non-null cache, which includes the raw CloseDate once stored, is returned
                // without any checks.
                if (_closeDateString != null) return _closeDateString;
                
                // A name whose lowercase form contains the localized savings keyword always shows
                // the localized open-ended label, whatever CloseDate holds.
                if ((Name != null) && Name.ToLower().Contains(LocalizeStrings.Get("сберегательный")))
                {
                    _closeDateString = LocalizeStrings.Get("Бессрочный");
                }
                else
                {
                    // CloseDate is expected as three dot-separated parts with the year last. Any
                    // other shape skips the open-ended check and falls through to the raw date.
                    var dataArray = CloseDate == null? null : CloseDate.Split('.');
                    if (dataArray != null && dataArray.Length == 3)
                    {
                        // int.Parse throws a FormatException if the year part is not a number.
                        // With current year Y, a year of Y+51 shows as open-ended, while Y+50
                        // shows the raw date.
                        if (int.Parse(dataArray[2]) - DateTime.Now.Year > 50)
                        {
                            _closeDateString = LocalizeStrings.Get("Бессрочный");
                        }
                    }
                }

                // Falls back to the raw CloseDate. If CloseDate is null, the cache stays null and
                // the whole check runs again on the next read.
                return _closeDateString ?? (_closeDateString = CloseDate);
            }
        }

        string _rateString;
        public string RateString
        {
            get
            {
                if (_rateString != null) return _rateString;
                
                // Setting the empty string first marks the value as computed, so an account with
                // no rate does not recompute on every read.
                _rateString = string.Empty;
                if (!string.IsNullOrEmpty(Rate))
                {
                    // Any "%" in Rate is removed before exactly one is appended, so "5%" and "5"
                    // both give ", <localized rate label> 5%".
                    _rateString = ", " + LocalizeStrings.Get("Cтавка") + " " + Rate.Replace("%", "") + "%";
                }
                
                return _rateString;
            }
        }
        
        string _stateString;
        public string StateString
        {
            get
            {
                if (_stateString != null) return _stateString;
                
                // State must be set before this is read, because State.Value is read without a
                // null check.
                switch (State.Value)
                {
                    case AccountState.OPENED:
                        _stateString = LocalizeStrings.Get("Открыт");
                        break;
                    case AccountState.CLOSED:
                        _stateString = LocalizeStrings.Get("Закрыт");
                        break;
                    case AccountState.ARRESTED:
                        _stateString = LocalizeStrings.Get("Арестован");
                        break;
                    case AccountState.LOST_PASSBOOK:
                        _stateString = LocalizeStrings.Get("Утеряна сбер. книжка");
                        break;
                    // States that are not listed map to an empty string, which is cached like any
                    // other result.
                    default:
                        _stateString = "";
                        break;
                }

                return _stateString;
            }
        }
    }
}
