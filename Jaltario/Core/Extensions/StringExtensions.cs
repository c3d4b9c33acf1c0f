using System.Text.RegularExpressions;

namespace Jaltario.Core.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Collapses every run of white space into one space, e.g. "a \t\n b" gives "a b".
        /// </summary>
        public static string TrimMiddle(this string value)
        {
            return value == null ? null : Regex.Replace(value, @"\s+", " ");
        }

        /// <summary>
        /// Upper-cases the first character and leaves the rest, e.g. "abc" gives "Abc".
        /// </summary>
        public static string ToUpperFirstChar(this string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            return char.ToUpper(value[0]) + value.Substring(1);
        }
    }
}
