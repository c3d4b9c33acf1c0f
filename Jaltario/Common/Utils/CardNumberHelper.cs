/*
 * Card-number helpers. Masked keeps the trailing digits of a number and lays them into a short
 * masked pattern. Formated runs text through a MaskedTextProvider with either the full or the tail
 * pattern. Clear strips non-digits, and GetCardImage maps a detected card subtype to an image URL.
 * Prefix ranges are StringRange pairs, which IsMatch checks against the leading characters of a
 * number.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Jaltario.Common.Configuration;
using Jaltario.Core.Extensions;
using Jaltario.Core.MaskedText;

namespace Jaltario.Common.Utils
{
    public static partial class CardNumberHelper
    {
        /// <summary>
        /// string.Format fills {0} with the mask character, so the default '*' gives "****####":
        /// four fixed mask positions, then four '#' slots for trailing digits.
        /// </summary>
        private const string MaskedPattern = "{0}{0}{0}{0}####";

        public static StringRange[] VisaSignRanges { get; } =
        {
            new StringRange("481779", "481781"),
        };

        public static StringRange[] MirRanges { get; } =
        {
            new StringRange("2200", "2204")
        };

        public static int NumberMinLength => 16;

        public static int NumberMaxLength => 19;

        /// <summary>
        /// Nineteen '*' slots grouped 4-4-4-7, enough for the longest number allowed by
        /// NumberMaxLength.
        /// </summary>
        public static string Pattern => "**** **** **** *******";

        /// <summary>
        /// Eight slots, matching the eight characters that Masked produces before formatting.
        /// </summary>
        public static string TailPattern => "**** ****";

        public static string RegexString => "[^•0-9]";

        /// <summary>
        /// Compares only the first Min.Length characters of input, ordinally, with both bounds. For
        /// the range 2200–2204, input "2203..." yields "2203", which lies between the bounds, so it
        /// matches. Input shorter than the bound never matches. Ordinal comparison behaves like
        /// numeric comparison here because StringRange trims Min and Max to the same length and the
        /// prefixes are digits.
        /// </summary>
        private static bool IsMatch(string input, IEnumerable<StringRange> ranges)
        {
            return ranges.Any(range =>
            {
                if (input.Length < range.Min.Length)
                {
                    return false;
                }

                var part = input.Substring(0, range.Min.Length);
                return string.Compare(part, range.Min, StringComparison.Ordinal) >= 0
                    && string.Compare(part, range.Max, StringComparison.Ordinal) <= 0;
            });
        }

        /// <summary>
        /// Null or empty input is returned as is. Everything except digits and '*' is removed, the
        /// last eight remaining characters are right-aligned in an eight-slot buffer, and
        /// PatternCharSelector keeps only the last four. For example, "4276 1234 5678 1234" becomes
        /// "****1234" before Formated applies TailPattern, while "12" leaves two '#' slots unfilled
        /// and gives "******12".
        /// </summary>
        public static string Masked(string number, char maskedChar = '*')
        {
            if (string.IsNullOrEmpty(number))
            {
                return number;
            }

            var newNumber = new Regex("[^0-9*]").Replace(number, string.Empty);
            var cardPattern = string.Format(MaskedPattern, maskedChar);
            var chars = new char[cardPattern.Length];

            var phoneChars = newNumber.TakeLast(cardPattern.Length).ToList();
            for (var i = 0; i < phoneChars.Count; i++)
            {
                chars[chars.Length - phoneChars.Count + i] = phoneChars[i];
            }

            return Formated(string.Concat(cardPattern.Zip(chars, PatternCharSelector(maskedChar))), true);
        }

        private static Func<char, char, char> PatternCharSelector(char maskedChar)
        {
            // A '#' slot takes the number's character, or maskedChar when the slot was never
            // filled and still holds '\0'. Every other slot keeps the pattern character.
            return (patternChar, phoneChar) => patternChar == '#' ? phoneChar == default(char) ? maskedChar : phoneChar : patternChar;
        }

        /// <summary>
        /// Extension method. A new MaskedTextProvider is made on each call, using TailPattern when
        /// isTail is true and the full Pattern otherwise.
        /// </summary>
        public static string Formated(this string number, bool isTail = false)
        {
            var provider = new MaskedTextProvider(isTail ? TailPattern : Pattern);
            provider.TolerantSet(number);
            return provider.ToDisplayString();
        }

        /// <summary>
        /// Detects the subtype from the number through CardTypeDetect, then maps it with the
        /// overload below.
        /// </summary>
        public static string GetCardImage(string number)
        {
            return GetCardImage(CardTypeDetect(number));
        }

        /// <summary>
        /// Any CardSubType value without a case here throws ArgumentOutOfRangeException, so each
        /// new subtype needs its own case.
        /// </summary>
        public static string GetCardImage(CardSubType cardType)
        {
            switch (cardType)
            {
                case CardSubType.Visa:
                    return ImageUrlHelper.VisaImage;
                case CardSubType.VisaSign:
                    return ImageUrlHelper.VisaSignImage;
                case CardSubType.MasterCard:
                    return ImageUrlHelper.MasterCardImage;
                case CardSubType.Pro100:
                    return ImageUrlHelper.Pro100Image;
                case CardSubType.Maestro:
                    return ImageUrlHelper.MaestroImage;
                case CardSubType.Uek:
                    return ImageUrlHelper.UekImage;
                case CardSubType.Mir:
                    return ImageUrlHelper.MirImage;
                case CardSubType.None:
                    return ImageUrlHelper.NoneCardImage;
                default:
                    throw new ArgumentOutOfRangeException("cardType");
            }
        }

        /// <summary>
        /// Null or empty input comes back unchanged; otherwise every non-digit is removed, so "4276
        /// 1234-5678" gives "427612345678".
        /// </summary>
        public static string Clear(string number)
        {
            if (string.IsNullOrEmpty(number))
            {
                return number;
            }
            return Regex.Replace(number, "[^0-9]", "");
        }
    }
}
