using System.Linq;

namespace Jaltario.Common.Utils
{
    /// <summary>
    /// Russian mobile numbers: the server takes the ten national digits ("9161234567"), the app
    /// shows them as "+7 (916) 123-45-67".
    /// </summary>
    public static class PhoneNumberHelper
    {
        private const int NationalLength = 10;

        /// <summary>
        /// One '#' per national digit; a cleaned number of this length can be masked.
        /// </summary>
        public static string MaskedPattern => "##########";

        public static int NumberMaxLength => NationalLength;

        /// <summary>
        /// Mask of a phone input box: the ten national digits after the country code.
        /// </summary>
        public static string Pattern => "+7 (000) 000-00-00";

        public static string RegexString => "[^0-9]";

        /// <summary>
        /// Whether typed digits can be a mobile number: national digits only, starting with 9.
        /// </summary>
        public static bool Check(string number)
        {
            return !string.IsNullOrEmpty(number) && number[0] == '9' && number.All(char.IsDigit);
        }

        /// <summary>
        /// Digits only; an eleven-digit number with the country prefix 7 or 8 loses the prefix.
        /// </summary>
        public static string ClearPhoneNumber(string number)
        {
            if (string.IsNullOrEmpty(number))
            {
                return string.Empty;
            }

            var digits = new string(number.Where(char.IsDigit).ToArray());
            if (digits.Length == NationalLength + 1 && (digits[0] == '7' || digits[0] == '8'))
            {
                digits = digits.Substring(1);
            }

            return digits;
        }

        /// <summary>
        /// The number as a payment sends it: the last ten digits of the cleaned number.
        /// </summary>
        public static string ClearPaymentPhoneNumber(string number)
        {
            var digits = ClearPhoneNumber(number);
            return digits.Length > NationalLength ? digits.Substring(digits.Length - NationalLength) : digits;
        }

        /// <summary>
        /// A number picked from the address book cut to the form a field takes.
        /// </summary>
        public static string CropNumber(string number)
        {
            return ClearPaymentPhoneNumber(number);
        }

        /// <summary>
        /// "+7 (916) 123-45-67" for a ten-digit number; any other text comes back as it was.
        /// </summary>
        public static string Formated(string number)
        {
            var digits = ClearPhoneNumber(number);
            if (digits.Length != NationalLength)
            {
                return number;
            }

            return string.Format("+7 ({0}) {1}-{2}-{3}", digits.Substring(0, 3), digits.Substring(3, 3), digits.Substring(6, 2), digits.Substring(8, 2));
        }

        /// <summary>
        /// The formatted number with all but the last four digits hidden: "+7 (***) ***-45-67".
        /// </summary>
        public static string Masked(string number, char maskedChar = '*')
        {
            var digits = ClearPhoneNumber(number);
            if (digits.Length != NationalLength)
            {
                return number;
            }

            var mask = new string(maskedChar, 3);
            return string.Format("+7 ({0}) {0}-{1}-{2}", mask, digits.Substring(6, 2), digits.Substring(8, 2));
        }
    }
}
