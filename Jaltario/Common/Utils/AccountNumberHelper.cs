/*
 * Formats and strips account numbers for display, and holds the shared mask, filter pattern,
 * length limit and list of account ranges. Formated pushes a raw number through a masked-text
 * provider built from Pattern, and Clear reduces any input to digits only. The class keeps no
 * state between calls.
 */
using System.Collections.Generic;
using Jaltario.Core.MaskedText;
using System.Text.RegularExpressions;

namespace Jaltario.Common.Utils
{
    public static class AccountNumberHelper
    {
        public static int NumberMaxLength => 20;

        public static string Pattern
        {
            // The mask holds 20 asterisk positions in groups of 3, 2, 3, 1, 4 and 7, which agrees
            // with NumberMaxLength.
            get { return "*** ** *** * **** *******"; }
        }

        public static string RegexString
        {
            get { return "[^•0-9]"; }
        }

        public static string Formated(string number, bool isTail = false)
        {
            if (string.IsNullOrEmpty(number))
            {
                return string.Empty;
            }

            // A new provider is built on every call, so calls share nothing; TolerantSet is used
            // for input that may not fit the mask.
            var prov = new MaskedTextProvider(Pattern);
            prov.TolerantSet(number);
            return prov.ToDisplayString();
        }


        public static string Clear(string number)
        {
            if (string.IsNullOrEmpty(number))
            {
                return number;
            }
            // This drops every non-digit, including the '•' that RegexString allows; null or empty
            // input is returned unchanged.
            string pattern = "[^0-9]";
            string replacement = "";
            Regex rgx = new Regex(pattern);
            string result = rgx.Replace(number, replacement);
            return result;
        }

        public static List<StringRange> AccountRanges { get; } = new List<StringRange>
        {
            new StringRange("40802", "40821"),
            new StringRange("42301", "42315"),
            new StringRange("42601", "42615"),
        };
    }
}
