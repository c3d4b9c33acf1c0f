/*
 * Holds one im-account product as read by XmlSerializer from its id, name, number, dates, balance,
 * state and arrest elements. It exposes that product to the UI through IProduct and
 * IStatisticItem. Every setter returns early on an equal value; otherwise it raises change
 * notification for itself and for the display properties derived from it. ProductId, StateString,
 * the two date strings and ImageUrl are computed on first read and kept in underscore fields, and
 * the State setter clears its cached label so the next read rebuilds it. BalanceInRub has no XML
 * mapping and is set only through its setter.
 */
using System;
using System.Xml.Serialization;
using Jaltario.Common.Utils;
using Jaltario.Core;
using Jaltario.GeneralGroups;

namespace Jaltario.Common.Models
{
    public class ImAccount : ModelBase, IProduct, IArrestedProduct, IStatisticItem
    {
        [XmlElement("id")]
        public string Id
        {
            get { return id; }
            set
            {
                if (string.Equals(id, value)) return;

                id = value;
                // ProductId and StatisticId are both derived from the id, so listeners are told to
                // re-read them together with Id.
                NotifyOfPropertyChange("ProductId");
                NotifyOfPropertyChange("StatisticId");
                NotifyOfPropertyChange(() => Id);
            }
        }

        [XmlElement("name")]
        public string Name
        {
            get { return name; }
            set
            {
                if (string.Equals(name, value)) return;

                name = value;
                NotifyOfPropertyChange(() => Name);
            }
        }

        [XmlElement("smsName")]
        public string SmsName
        {
            get { return smsName; }
            set
            {
                if (string.Equals(smsName, value)) return;

                smsName = value;
                NotifyOfPropertyChange(() => SmsName);
            }
        }

        [XmlElement("number")]
        public string Number
        {
            get { return number; }
            set
            {
                if (string.Equals(number, value)) return;

                number = value;              
                NotifyOfPropertyChange(() => Number);
            }
        }


        [XmlElement("openDate")]
        public DateTimeHolder OpenDate
        {
            get { return openDate; }
            set
            {
                if (Equals(openDate, value)) return;

                openDate = value;
                // OpenDateString is derived from OpenDate, so it is announced before OpenDate
                // itself.
                NotifyOfPropertyChange(() => OpenDateString);
                NotifyOfPropertyChange(() => OpenDate);
            }
        }


        [XmlElement("closeDate")]
        public DateTimeHolder CloseDate
        {
            get { return closeDate; }
            set
            {
                if (Equals(closeDate, value)) return;

                closeDate = value;          
                NotifyOfPropertyChange(() => CloseDateString);
                NotifyOfPropertyChange(() => CloseDate);
            }
        }


        [XmlElement("balance")]
        public Money Balance
        {
            get { return balance; }
            set
            {
                if (Equals(balance, value)) return;

                balance = value;
                // ImageUrl depends on the balance currency, so its listeners are notified together
                // with Balance.
                NotifyOfPropertyChange("ImageUrl");
                NotifyOfPropertyChange(() => Balance);
            }
        }


        [XmlElement("currency")]
        public string Currency
        {
            get { return currency; }
            set
            {
                if (string.Equals(currency, value)) return;

                currency = value;
                NotifyOfPropertyChange(() => Currency);
            }
        }


        [XmlElement("agreementNumber")]
        public string AgreementNumber
        {
            get { return agreementNumber; }
            set
            {
                if (string.Equals(agreementNumber, value)) return;

                agreementNumber = value;
                NotifyOfPropertyChange(() => AgreementNumber);
            }
        }

        [XmlElement("state")]
        public EnumHolder<IMAState> State
        {
            get { return state; }
            set
            {
                if (Equals(state, value)) return;

                state = value;
                // Clears the cached label so the next StateString read maps the new enum value
                // instead of returning the old text.
                _stateString = null;
                NotifyOfPropertyChange(() => StateString);
                NotifyOfPropertyChange(() => State);
            }
        }


        [XmlElement("availcash")]
        public Money AvailCash
        {
            get { return availcash; }
            set
            {
                if (Equals(availcash, value)) return;

                availcash = value;
                NotifyOfPropertyChange(() => AvailCash);
            }
        }


        [XmlElement("arrested")]
        public BoolHolder Arrested
        {
            get { return arrested; }
            set
            {
                if (Equals(arrested, value)) return;

                arrested = value;
                NotifyOfPropertyChange(() => Arrested);
            }
        }


        #region IProduct Members

        public string ProductId
        {
            // Built once on first read by prefixing the id, e.g. id "42" gives "im-account:42"; a
            // null id at that moment gives "im-account:".
            get { return _productId ?? (_productId = "im-account:" + id); }
        }

        public ProductType ProductType
        {
            get { return ProductType.ima; }
        }

        public string StatisticId
        {
            // Reuses ProductId so statistics and product lookups share one key.
            get { return ProductId; }
        }

        /// <summary>
        /// Состояние ОМС счета из IMAccountStatus.xsd
        /// (opened | closed | lost_passbook)
        /// </summary>
        public string StateString
        {
            get
            {
                // A non-null cache, including the empty string stored for unknown states, skips
                // the switch.
                if (_stateString != null)
                    return _stateString;

                switch (State.Value)
                {
                    case IMAState.opened:
                        _stateString = LocalizeStrings.Get("Открыт");
                        break;
                    case IMAState.closed:
                        _stateString = LocalizeStrings.Get("Закрыт");
                        break;
                    case IMAState.lost_passbook:
                        _stateString = LocalizeStrings.Get("Заблокирован");
                        break;
                    // States outside the three known values get an empty label rather than the raw
                    // enum name.
                    default:
                        _stateString = string.Empty;
                        break;
                }
                return _stateString;
            }
        }

        public string OpenDateString
        {
            // Formats day, abbreviated month name of the current culture with a literal dot, and
            // year. A null holder yields an empty string, which is cached as well.
            get { return _openDateString ?? (_openDateString = OpenDate?.Value.ToString("dd MMM. yyyy") ?? string.Empty); }
        }

        public string CloseDateString
        {
            // Same format and caching as OpenDateString, applied to CloseDate.
            get { return _closeDateString ?? (_closeDateString = CloseDate?.Value.ToString("dd MMM. yyyy") ?? string.Empty); }
        }

        public Money BalanceInRub
        {
            get { return balanceInRub; }
            set
            {
                if (Equals(balanceInRub, value))
                    return;

                balanceInRub = value;
                NotifyOfPropertyChange(() => BalanceInRub);
            }
        }

        public string ImageUrl
        {
            get
            {
                if (_imageUrl != null)
                    return _imageUrl;

                // Without a balance currency the empty string is returned but not cached, so a
                // later read after Balance gains a currency builds the URL.
                if (Balance?.Currency == null)
                {
                    return "";
                }

                // The image is chosen by ImageUrlHelper from the currency code and kept for later
                // reads.
                _imageUrl = ImageUrlHelper.ImageForIma(Balance.Currency.Code);

                return _imageUrl;
            }

        }

        #endregion

        #region Private

        private string id;
        private string name;
        private string smsName;        
        private string number;
        private DateTimeHolder openDate;
        private DateTimeHolder closeDate;
        private Money balance;
        private string currency;        
        private string agreementNumber;
        private EnumHolder<IMAState> state;
        private Money availcash;
        private BoolHolder arrested;

        private string _productId;
        private string _stateString;
        private string _openDateString;
        private string _closeDateString;
        private Money balanceInRub;
        private string _imageUrl;
        #endregion
    }
}
