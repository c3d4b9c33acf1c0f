/*
 * Amount with its currency, read from amount and currency elements and formatted for display in
 * Russian number style.
 */
using System.Globalization;
using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    public class Money : ModelBase
    {
        /// <summary>
        /// One culture instance shared by every Money, so formatting builds no CultureInfo per
        /// call.
        /// </summary>
        static CultureInfo _ruCultureInfo = new CultureInfo("ru-RU");

        private double _amount;
        private Currency _currency;

        [XmlElement("amount")]
        public double Amount
        {
            get { return _amount; }
            set
            {
                // Exact double comparison; NaN never equals itself, so assigning NaN always
                // notifies.
                if (_amount == value)
                    return;

                _amount = value;
                NotifyOfPropertyChange("Amount");
            }
        }

        [XmlElement("currency")]
        public Currency Currency
        {
            get { return _currency; }
            set
            {
                if (_currency == value)
                    return;

                _currency = value;
                NotifyOfPropertyChange("Currency");
            }
        }

        public override string ToString()
        {
            // The n format gives two decimals, a decimal comma and group separators: 1234.5
            // becomes 1 234,50, followed by a space and the currency's SymbolOrIsoCode.
            return Amount.ToString("n", _ruCultureInfo) + " " + Currency?.SymbolOrIsoCode ?? string.Empty;
        }
    }
}
