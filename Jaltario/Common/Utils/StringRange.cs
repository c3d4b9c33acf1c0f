/*
 * Holds a prefix range whose two bounds have equal length: the longer of min and max is cut to the
 * shorter one's length, which lets CardNumberHelper compare prefixes ordinally.
 */
using System;
using Jaltario.Common.Configuration;
using Jaltario.Common.Utils;
using Jaltario.Core.Extensions;
using Jaltario.Core.MaskedText;

namespace Jaltario.Common.Utils
{
    public class StringRange
    {
        public string Max { get; }

        /// <summary>
        /// Null or empty bounds throw ArgumentNullException. For example, ("1234", "56") becomes
        /// Min "12" and Max "56", while bounds of equal length are kept as given.
        /// </summary>
        public StringRange(string min, string max)
        {
            if (string.IsNullOrEmpty(min))
            {
                throw new ArgumentNullException("min");
            }

            if (string.IsNullOrEmpty(max))
            {
                throw new ArgumentNullException("max");
            }

            if (min.Length < max.Length)
            {
                Min = min;
                Max = max.Substring(0, min.Length);
            }
            else
            {
                Min = min.Substring(0, max.Length);
                Max = max;
            }
        }

        public string Min { get; }
    }
}
