/*
 * Models one service-balance entry from a telecom JSON response and turns its raw strings into
 * display values. Serialized fields sit in private backing fields. Each setter ignores an equal
 * value, then raises change notifications for the computed JsonIgnore properties that read that
 * field, so bindings to values such as ServiceState or PlainTariff refresh when their source
 * changes. UnitType, ValueType and Tariff are plain JSON shapes nested inside a Balance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core.Extensions;

namespace Jaltario.Telecom
{
    public class UnitType
    {
        [JsonProperty("type")]
        public string Type { get; set; }
    }

    public class ValueType
    {
        [JsonProperty("value")]
        public string Value { get; set; }
    }

    /// <summary>
    /// Balance.PlainTariff reads Type as three space-separated words, and a non-empty Description
    /// is shown in preference to that built string.
    /// </summary>
    public class Tariff
    {
        [JsonProperty("format")]
        public string Format { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }
    }

    public partial class Balance : ModelBase
    {
        private string expirationDate;
        private string percentage;
        private Tariff tariff;
        private string expirationDateTs;
        private string id;
        private string title;
        private string formatType;
        private string formatValue;
        private List<UnitType> types;
        private List<ValueType> values;

        /// <summary>
        /// List equality here is by reference. Assigning a new list with the same items still
        /// notifies, while editing the current list in place notifies nothing.
        /// </summary>
        [JsonProperty("types")]
        public List<UnitType> Types
        {
            get
            {
                return types;
            }
            set
            {
                if (Equals(types, value)) return;
                types = value;
                NotifyOfPropertyChange(() => UnitMeasure);
                NotifyOfPropertyChange(() => Types);
            }
        }

        [JsonProperty("exp_date")]
        public string ExpirationDate
        {
            get
            {
                return expirationDate;
            }
            set
            {
                // Ordinal comparison treats null and empty as different, so switching between them
                // still notifies.
                if (string.CompareOrdinal(expirationDate, value) == 0) return;
                expirationDate = value;
                // The three date-derived properties re-parse this string on every read, so they
                // are notified together with it.
                NotifyOfPropertyChange(() => ExpirationPlainMonth);
                NotifyOfPropertyChange(() => ExpirationPlainDate);
                NotifyOfPropertyChange(() => ExpirationPlainMonthNumber);

                NotifyOfPropertyChange(() => ExpirationDate);
            }
        }

        [JsonProperty("percentage")]
        public string Percentage
        {
            get
            {
                return percentage;
            }
            set
            {
                if (string.CompareOrdinal(percentage, value) == 0) return;
                percentage = value;
                NotifyOfPropertyChange(() => PercentageInt);
                // ServiceState reads PercentageInt, so a percentage change can move it between
                // Spent and Normal.
                NotifyOfPropertyChange(() => ServiceState);
                NotifyOfPropertyChange(() => Percentage);
            }
        }

        [JsonProperty("tariff")]
        public Tariff Tariff
        {
            get
            {
                return tariff;
            }
            set
            {
                // Tariff does not override Equals, so this is a reference check, and changing
                // fields of the current Tariff object raises no notification.
                if (Equals(tariff, value)) return;
                tariff = value;
                NotifyOfPropertyChange(() => SpentDescription);
                NotifyOfPropertyChange(() => PlainTariff);
                NotifyOfPropertyChange(() => Tariff);
            }
        }

        [JsonProperty("values")]
        public List<ValueType> Values
        {
            get
            {
                return values;
            }
            set
            {
                if (Equals(values, value)) return;
                values = value;
                NotifyOfPropertyChange(() => MaxValue);
                NotifyOfPropertyChange(() => CurrentValue);
                NotifyOfPropertyChange(() => ServiceState);
                NotifyOfPropertyChange(() => Values);
            }
        }

        [JsonProperty("exp_date_ts")]
        public string ExpirationDateTs
        {
            get
            {
                return expirationDateTs;
            }
            set
            {
                if (string.CompareOrdinal(expirationDateTs, value) == 0) return;
                expirationDateTs = value;
                NotifyOfPropertyChange(() => ExpirationDateTs);
            }
        }

        [JsonProperty("id")]
        public string Id
        {
            get
            {
                return id;
            }
            set
            {
                if (string.CompareOrdinal(id, value) == 0) return;
                id = value;
                NotifyOfPropertyChange(() => Id);
            }
        }

        [JsonProperty("title")]
        public string Title
        {
            get
            {
                // Returns null if the title was never set. The localized SMS title is shown under the
                // longer Messages label.
                if (string.Equals(title, LocalizeStrings.Get("СМС" )))
                    return LocalizeStrings.Get("Сообщения");
                return title;
            }
            set
            {
                if (string.CompareOrdinal(title, value) == 0) return;
                title = value;
                NotifyOfPropertyChange(() => Title);
            }
        }

        [JsonProperty("format_type")]
        public string FormatType
        {
            get
            {
                return formatType;
            }
            set
            {
                if (string.CompareOrdinal(formatType, value) == 0) return;
                formatType = value;
                NotifyOfPropertyChange(() => FormatType);
            }
        }

        [JsonProperty("format_value")]
        public string FormatValue
        {
            get
            {
                return formatValue;
            }
            set
            {
                if (string.CompareOrdinal(formatValue, value) == 0) return;
                formatValue = value;
                NotifyOfPropertyChange(() => FormatValue);
            }
        }

        [JsonIgnore]
        public string SpentDescription
        {
            get
            {
                // A null or empty description falls back to the built tariff string. With no
                // Tariff at all, that gives an empty string.
                if (string.IsNullOrEmpty(Tariff?.Description))
                    return PlainTariff;
                return Tariff.Description;
            }
        }

        [JsonIgnore]
        public string PlainTariff
        {
            get
            {
                // The result is empty when Value is empty or Type is missing, and also when Type
                // does not split into exactly three parts.
                if (string.IsNullOrEmpty(Tariff?.Value) || Tariff.Type == null)
                    return string.Empty;
                // Splitting on single spaces keeps empty parts, so a double space changes both the
                // count and the word positions.
                var spltedType = Tariff.Type.Split(' ');
                if (spltedType.Length != 3)
                    return string.Empty;
                // Only the first and third words are used. Example: Value "1.5" and Type "RUB /
                // min" give "1.5 ", then the currency's symbol or code, then " / ", then the
                // localized text for "min".
                var currencyCode = spltedType[0];
                var unit = spltedType[2];
                // When no currency matches, the null-conditional yields null and string.Format
                // writes it as empty, leaving two spaces before the slash.
                return string.Format("{0} ", Tariff.Value) +
                    string.Format("{0} / ", CurrenciesDictionary.GetByIsoCode(currencyCode)?.SymbolOrIsoCode) + 
                    string.Format("{0}", LocalizeStrings.Get(unit));
            }
        }

        [JsonIgnore]
        public string MaxValue
        {
            get
            {
                // Reads index 1 of Values, while CurrentValue reads index 0. The order in the
                // response therefore decides which number is which, and a missing list or entry
                // passes null into ParseServer.
                return (Values?.ElementAtOrDefault(1)?.Value).ParseServer().ToDisplayString();
            }
        }

        [JsonIgnore]
        public string CurrentValue
        {
            get
            {
                return (Values?.FirstOrDefault()?.Value).ParseServer().ToDisplayString();
            }
        }

        [JsonIgnore]
        public string UnitMeasure
        {
            get
            {
                // Returns the second entry's Type, or null when Types is null or has fewer than
                // two items. Index 0 is not read.
                return Types != null && Types.Count > 1 ? Types[1].Type : null;
            }
        }

        [JsonIgnore]
        public int PercentageInt
        {
            get
            {
                // Convert.ToInt32 returns 0 for a null string and throws FormatException for text
                // that is not an integer, such as "12.5".
                return Convert.ToInt32(Percentage);
            }
        }

        [JsonIgnore]
        public string ExpirationPlainMonth
        {
            get
            {
                DateTime date;
                // TryParse and the "MMMM" format both follow the current culture, so the month
                // name passed to MonthToGenetiveMonth is in that culture's language. An unparsable
                // date gives an empty string.
                if (DateTime.TryParse(ExpirationDate, out date))
                {
                    return Helpers.MonthToGenetiveMonth(date.ToString("MMMM"));
                }
                return string.Empty;
            }
        }

        [JsonIgnore]
        public DateTime ExpirationPlainDate
        {
            get
            {
                DateTime date;
                if (DateTime.TryParse(ExpirationDate, out date))
                {
                    return date;
                }
                // A null or unparsable date yields new DateTime(1), one tick after
                // DateTime.MinValue, whose Month is 1.
                return new DateTime(1);
            }
        }

        [JsonIgnore]
        public string ExpirationPlainMonthNumber
        {
            get
            {
                // Because of that fallback, an unparsable date gives "1" here rather than an empty
                // string.
                return ExpirationPlainDate.Month.ToString();
            }
        }

        [JsonIgnore]
        public ServiceState ServiceState
        {
            get
            {
                // Values is checked before the percentage, so a missing or empty list gives NotUse
                // without parsing Percentage. Example: with two values, Percentage "0" or null
                // gives Spent and "40" gives Normal.
                if (Values == null || Values.Count == 0)
                    return ServiceState.NotUse;

                if (PercentageInt == 0)
                    return ServiceState.Spent;

                return ServiceState.Normal;

            }
        }
    }
}
