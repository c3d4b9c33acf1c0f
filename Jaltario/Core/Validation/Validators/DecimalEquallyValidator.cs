using System;
using System.Globalization;

namespace Jaltario.Core.Validation.Validators
{
    /// <summary>
    /// Refuses a number other than Value. Text is read with the current culture's or the
    /// invariant decimal separator. A value that is no number passes only with
    /// IgnoreIncorrectData.
    /// </summary>
    public class DecimalEquallyValidator
    {
        public decimal? Value { get; set; }

        public bool IgnoreIncorrectData { get; set; }

        public bool IsValid(object value)
        {
            decimal number;
            if (!TryGetDecimal(value, out number))
            {
                return IgnoreIncorrectData;
            }

            return !Value.HasValue || number == Value.Value;
        }

        private static bool TryGetDecimal(object value, out decimal number)
        {
            if (value is decimal || value is int || value is long || value is double || value is float)
            {
                number = Convert.ToDecimal(value, CultureInfo.InvariantCulture);
                return true;
            }

            var text = value as string;
            return decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out number)
                || decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out number);
        }
    }
}
