/*
 * Holds one phone's telecom balance as read from JSON: a TelecomMoney account plus a list of
 * Balance entries. TelecomBalance exposes the list's first three entries under fixed names and
 * notifies them whenever Balances is replaced. The phone string and the money object notify only
 * themselves. TelecomMoney builds a localized display string from its raw value and currency code.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core.Extensions;

namespace Jaltario.Telecom
{
    public class TelecomMoney
    {
        [JsonProperty("currency")]
        public string Currency { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }

        [JsonProperty("credittype")]
        public string Credittype { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonIgnore]
        public string ValueWithCurrency
        {
            get
            {
                // The "0.##" pattern drops trailing zeros and keeps at most two decimals, so
                // 150.50 shows as 150.5. A null currency lookup result is written as empty.
                return string.Format("{0} ", Value.ParseDisplay().ToDisplayString("{0:0.##}")) +
                       string.Format("{0}", CurrenciesDictionary.GetByIsoCode(Currency));
            }
        }

        [JsonIgnore]
        public string Balance
        {
            get
            {
                // Puts the localized "баланс" text, requested with CaseType.genetive, one space
                // before ValueWithCurrency.
                return string.Format("{0} ", LocalizeStrings.Get("баланс", CaseType.genetive)) +
                       string.Format("{0}", ValueWithCurrency);
            }
        }
    }

    public partial class TelecomBalance : ModelBase
    {
        private TelecomMoney money;
        private string phone;
        private List<Balance> balances;

        [JsonProperty("balances")]
        public List<Balance> Balances
        {
            get
            {
                return balances;
            }
            set
            {
                // Only assigning a different list object notifies. The three slot properties read
                // Balances by index, so they are refreshed along with it.
                if (Equals(balances, value)) return;
                balances = value;
                NotifyOfPropertyChange(() => CallBalance);
                NotifyOfPropertyChange(() => MessageBalance);
                NotifyOfPropertyChange(() => InternetBalance);
                NotifyOfPropertyChange(() => Balances);
            }
        }

        [JsonProperty("money")]
        public TelecomMoney Money
        {
            get
            {
                return money;
            }
            set
            {
                if (Equals(money, value)) return;
                money = value;
                NotifyOfPropertyChange(() => Money);
            }
        }

        [JsonProperty("phone")]
        public string Phone
        {
            get
            {
                return phone;
            }
            set
            {
                if (string.CompareOrdinal(phone, value) == 0) return;
                phone = value;
                NotifyOfPropertyChange(() => Phone);
            }
        }

        /// <summary>
        /// The slot getters index directly, so they need a non-null Balances holding at least one,
        /// two or three entries respectively; otherwise the read throws.
        /// </summary>
        [JsonIgnore]
        public Balance CallBalance
        {
            get
            {
                return Balances[0];
            }
        }

        [JsonIgnore]
        public Balance MessageBalance
        {
            get
            {
                return Balances[1];
            }
        }

        [JsonIgnore]
        public Balance InternetBalance
        {
            get
            {
                return Balances[2];
            }
        }
    }
}
