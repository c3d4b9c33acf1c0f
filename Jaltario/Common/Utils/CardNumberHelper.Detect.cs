/*
 * Classifies a card number by its leading digits. The checks run in a fixed order, and the first
 * one that matches decides.
 */
namespace Jaltario.Common.Utils
{
    public static partial class CardNumberHelper
    {
        /// <summary>
        /// The payment system by the leading digits: Mir 2200-2204, Visa 4 (Visa Signature by its
        /// ranges), MasterCard 51-55 and 2221-2720, UEK 9643, Pro100 60, Maestro 50 and 56-69.
        /// </summary>
        public static CardSubType CardTypeDetect(string number)
        {
            // Spaces, dashes and any other non-digits are dropped, so "4276 1234" is read as
            // "42761234". Null becomes empty.
            var digits = number == null ? string.Empty : System.Text.RegularExpressions.Regex.Replace(number, "[^0-9]", string.Empty);
            if (digits.Length < 2)
            {
                return CardSubType.None;
            }

            if (IsMatch(digits, MirRanges))
            {
                return CardSubType.Mir;
            }

            // The Visa Signature ranges are tried before the plain leading 4; otherwise every Visa
            // card would stop at Visa.
            if (IsMatch(digits, VisaSignRanges))
            {
                return CardSubType.VisaSign;
            }

            if (digits[0] == '4')
            {
                return CardSubType.Visa;
            }

            // Parsing cannot fail here, because digits holds only 0-9 and has at least two
            // characters.
            var two = int.Parse(digits.Substring(0, 2));
            if ((two >= 51 && two <= 55) || IsMatch(digits, new[] { new StringRange("2221", "2720") }))
            {
                return CardSubType.MasterCard;
            }

            if (digits.StartsWith("9643"))
            {
                return CardSubType.Uek;
            }

            // This check comes before Maestro, so a number starting with 60 is always Pro100 and
            // never Maestro.
            if (two == 60)
            {
                return CardSubType.Pro100;
            }

            if (two == 50 || (two >= 56 && two <= 69))
            {
                return CardSubType.Maestro;
            }

            return CardSubType.None;
        }
    }
}
