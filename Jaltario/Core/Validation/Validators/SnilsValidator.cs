using System.Linq;

namespace Jaltario.Core.Validation.Validators
{
    /// <summary>
    /// Refuses a malformed SNILS: it must be 11 digits (spaces and dashes between them allowed),
    /// the last two the check number of the first nine. An empty value passes only with
    /// IgnoreNull.
    /// </summary>
    public class SnilsValidator
    {
        /// <summary>
        /// Numbers up to 001-001-998 were issued before the check number existed.
        /// </summary>
        private const int LastUncheckedNumber = 1001998;

        public bool IgnoreNull { get; set; }

        public bool IsValid(object value)
        {
            var text = value?.ToString();
            if (string.IsNullOrWhiteSpace(text))
            {
                return IgnoreNull;
            }

            if (text.Any(c => !char.IsDigit(c) && c != ' ' && c != '-'))
            {
                return false;
            }

            var digits = text.Where(c => c >= '0' && c <= '9').Select(c => c - '0').ToArray();
            if (digits.Length != 11)
            {
                return false;
            }

            var number = digits.Take(9).Aggregate(0, (n, d) => n * 10 + d);
            if (number <= LastUncheckedNumber)
            {
                return true;
            }

            // Each of the first nine digits is weighted by its place counted from the right (9..1).
            var sum = digits.Take(9).Select((d, i) => d * (9 - i)).Sum();
            var check = sum < 100 ? sum : sum % 101 % 100;

            return check == digits[9] * 10 + digits[10];
        }
    }
}
