using System;
using System.Globalization;

namespace Jaltario.Core.Validation.Validators
{
    /// <summary>
    /// Refuses a whole number below Min or above Max. A value that is no whole number (null
    /// included) passes only with IgnoreIncorrectData.
    /// </summary>
    public class IntValidator
    {
        public int? Min { get; set; }

        public int? Max { get; set; }

        public bool IgnoreIncorrectData { get; set; }

        public bool IsValid(object value)
        {
            int number;
            if (!TryGetInt(value, out number))
            {
                return IgnoreIncorrectData;
            }

            return (!Min.HasValue || number >= Min.Value) && (!Max.HasValue || number <= Max.Value);
        }

        internal static bool TryGetInt(object value, out int number)
        {
            if (value is int)
            {
                number = (int)value;
                return true;
            }

            return int.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Integer, CultureInfo.InvariantCulture, out number);
        }
    }
}
