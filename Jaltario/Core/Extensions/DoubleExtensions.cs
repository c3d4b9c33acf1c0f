using System.Globalization;

namespace Jaltario.Core.Extensions
{
    /// <summary>
    /// Numbers as the server writes them ("1234.56") and as the app shows them ("1 234,56").
    /// </summary>
    public static class DoubleExtensions
    {
        private const string DefaultDisplayFormat = "{0:#,0.00}";

        public static CultureInfo DisplayCulture { get; } = CreateDisplayCulture();

        /// <summary>
        /// Reads a number written with a decimal point or, as typed, a decimal comma; null or
        /// unreadable text gives 0.
        /// </summary>
        public static double ParseServer(this string value)
        {
            double result;
            return double.TryParse(value?.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        /// <summary>
        /// Reads a number as typed or shown: spaces between the digit groups, a comma or a point
        /// before the fraction; null or unreadable text gives 0.
        /// </summary>
        public static double ParseDisplay(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return 0;
            }

            var text = value.Replace(" ", string.Empty).Replace("\u00A0", string.Empty).Replace(',', '.');
            double result;
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        /// <summary>
        /// Formats in the display culture, by default with digit groups and two decimals.
        /// </summary>
        public static string ToDisplayString(this double value, string format = null)
        {
            return string.Format(DisplayCulture, format ?? DefaultDisplayFormat, value);
        }

        public static string ToServerString(this double value)
        {
            return value.ToString("0.##########", CultureInfo.InvariantCulture);
        }

        private static CultureInfo CreateDisplayCulture()
        {
            var culture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            culture.NumberFormat.NumberDecimalSeparator = ",";
            culture.NumberFormat.NumberGroupSeparator = " ";
            culture.NumberFormat.CurrencyDecimalSeparator = ",";
            culture.NumberFormat.CurrencyGroupSeparator = " ";
            return culture;
        }
    }
}
