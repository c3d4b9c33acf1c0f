/*
 * Models a currency as ISO codes, numeric codes, display symbols and a sort priority. Every
 * convenience constructor chains into the full internal constructor. For XML, only Code is written
 * under the element "code". Assigning Code looks the code up in CurrenciesDictionary and copies
 * that entry's name, numeric code, ISO codes and priority. Instances order by priority, and the ==
 * operator counts two currencies as equal when the left one's ISO code list contains the right
 * one's Code.
 */
using Jaltario.Common.Managers;
using Jaltario.Common.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Jaltario.Common.Models
{
    public partial class Currency : IComparable<Currency>
    {
        [System.Xml.Serialization.XmlIgnore]
        private int _priority;
        private string _code;
        private List<string> _otherNames;

        /// <summary>
        /// Iso коды валюты
        /// </summary>
        public List<string> IsoCodes { get; private set; }

        /// <summary>
        /// Список номерных изо-кодов
        /// </summary>
        public List<string> NumericIsoCodes { get; private set; }
        public List<string> NotStandardCodeKeys { get; private set; }

        [System.Xml.Serialization.XmlIgnore]
        public bool IdentifiableByNumericIsoCode { get; private set; }

        [System.Xml.Serialization.XmlElement("code")]
        public string Code
        {
            get { return _code; }
            set
            {
                _code = value;
                // When the lookup returns null, Name and NumericIsoCode become empty strings,
                // IsoCodes becomes an empty list and priority becomes 0. NumericIsoCodes,
                // NotStandardCodeKeys and the symbol list keep their previous values either way.
                var currency = CurrenciesDictionary.GetByIsoCode(_code);
                Name = currency?.Name ?? string.Empty;
                NumericIsoCode = currency?.NumericIsoCode ?? string.Empty;
                // The list reference is assigned directly, so this instance holds the same list
                // object as the looked-up currency.
                IsoCodes = currency?.IsoCodes ?? new List<string>();
                this._priority = currency?._priority ?? 0;
            }
        }
        /// <summary>
        /// Отображаемое имя или иконка валюты
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string Name { get; private set; }

        /// <summary>
        /// Цифровой Iso код
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string NumericIsoCode { get; private set; }

        /// <summary>
        /// Полное название валюты
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string FullName
        {
            // The ISO code itself is the key passed to LocalizeStrings.
            get { return LocalizeStrings.Get(Code); }
        }

        [System.Xml.Serialization.XmlIgnore]
        public string SymbolOrIsoCode
        {
            get
            {
                // A non-empty symbol is localized and shown; otherwise the raw code is shown. For
                // example, a currency built with symbol "" displays its Code.
                return !string.IsNullOrEmpty(Name) ? LocalizeStrings.Get(Name) : Code;
            }
        }

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor. The result has empty lists, a
        /// null Name and an empty Code until Code is assigned.
        /// </summary>
        public Currency() : this(new List<string>(), new List<string>(), new List<string>(), new List<string>(), true, CurrencyPriority.None) { }

        /// <summary>
        /// The empty symbol makes Name "", so SymbolOrIsoCode falls back to Code.
        /// </summary>
        internal Currency(string isoCode, string numberCode) : this(new[] { isoCode }, new[] { numberCode }, new List<string>(), new[] { "" }, true, CurrencyPriority.None) { }

        internal Currency(string isoCode, string numberCode, bool identifiableByNumericIsoCode) : this(new[] { isoCode }, new[] { numberCode }, new List<string>(), new[] { "" }, identifiableByNumericIsoCode, CurrencyPriority.None) { }

        internal Currency(string isoCode, string numberCode, string symbol) : this(new[] { isoCode }, new[] { numberCode }, new List<string>(), new[] { symbol }, true, CurrencyPriority.None) { }

        internal Currency(string isoCode, string numberCode, string symbol, CurrencyPriority priority)
          : this(new[] { isoCode }, new[] { numberCode }, new List<string>(), new[] { symbol }, true, priority) { }

        internal Currency(IEnumerable<string> isoCodes, IEnumerable<string> numericIsoCodes, string symbol) : this(isoCodes, numericIsoCodes, new List<string>(), new[] { symbol }, true, CurrencyPriority.None) { }

        internal Currency(IEnumerable<string> isoCodes, IEnumerable<string> numericIsoCodes, IEnumerable<string> notStandartCodes,
                          IEnumerable<string> symbols, CurrencyPriority priority)
            : this(isoCodes, numericIsoCodes, notStandartCodes, symbols, true, priority) { }

        internal Currency(IEnumerable<string> isoCodes, IEnumerable<string> numberCodes, IEnumerable<string> notStandartCodes,
                          IEnumerable<string> symbols, bool identifiableByNumericIsoCode, CurrencyPriority priority)
        {
            IsoCodes = isoCodes.ToList();
            NumericIsoCodes = numberCodes.ToList();
            NotStandardCodeKeys = notStandartCodes.ToList();
            IdentifiableByNumericIsoCode = identifiableByNumericIsoCode;
            // The first symbol becomes the display Name. The full list stays reachable by position
            // through ToString(int).
            Name = symbols.FirstOrDefault();
            _otherNames = symbols.ToList();
            // Writing the field directly skips the dictionary lookup in the Code setter.
            _code = IsoCodes.FirstOrDefault() ?? "";
            _priority = (int)priority;
        }

        /// <summary>
        /// A null argument sorts below any instance. Otherwise the integer priorities are compared,
        /// so a higher CurrencyPriority value sorts later.
        /// </summary>
        public int CompareTo(Currency other)
        {
            if (other == null)
            {
                return 1;
            }

            return _priority.CompareTo(other._priority);
        }

        public override string ToString()
        {
            return SymbolOrIsoCode;
        }

        public string ToString(int index)
        {
            // An index outside the symbol list yields "". For example, with symbols {"$", "US$"},
            // index 1 gives "US$" and index 5 gives "".
            return _otherNames?.ElementAtOrDefault(index) ?? "";
        }

        public static bool operator ==(Currency currency1, Currency currency2)
        {
            // object.Equals returns true for the same reference or when both sides are null.
            if (Equals(currency1, currency2))
            {
                return true;
            }

            if (Equals(currency1, null))
            {
                return false;
            }

            if (Equals(currency2, null))
            {
                return false;
            }

            // The match is one-sided. If the left IsoCodes is {"RUB", "RUR"} and the right Code is
            // "RUR", the result is true, while swapping the operands checks the other currency's
            // list instead.
            return currency1.IsoCodes.Contains(currency2.Code);
        }

        public static bool operator !=(Currency currency1, Currency currency2)
        {
            return !(currency1 == currency2);
        }

        /// <summary>
        /// делаем типизированный пустой объект
        /// </summary>
        public static Currency Empty { get { return null; } }
    }
}
