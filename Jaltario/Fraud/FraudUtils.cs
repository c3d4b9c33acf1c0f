/*
 * Provides helpers that read integer and boolean settings from a string dictionary with fallbacks,
 * turn doubles into dot-separated text, and render byte arrays as uppercase hex.
 */
using System;
using System.Collections.Generic;

namespace Jaltario.Fraud
{
    internal static class FraudUtils
    {
        internal static int getIntProperty(Dictionary<string, string> properties, string propertyKey, int defaultPropertyValue)
        {
            int result = defaultPropertyValue;
            if (properties == null)
            {
                return result;
            }
            string str;

            // A missing key or a null value leaves the default in place.
            if (properties.TryGetValue(propertyKey, out str) && str != null)
            {
                try
                {
                    // Text that is not an integer or is out of the int range, such as abc or
                    // 99999999999, is swallowed and the default is returned.
                    result = int.Parse(str);
                }
                catch (FormatException)
                {
                }
                catch (OverflowException)
                {
                }
            }
            return result;
        }

        internal static bool getBooleanProperty(Dictionary<string, string> properties, string propertyKey, bool defaultPropertyValue)
        {
            if (properties == null)
            {
                return defaultPropertyValue;
            }
            int ivalue = defaultPropertyValue ? 1 : 0;
            // Any nonzero number means true, so 2 gives true and 0 gives false; the default is
            // passed in as 1 or 0.
            return getIntProperty(properties, propertyKey, ivalue) != 0;
        }

        internal static bool isValidDoubleValue(double val)
        {
            return !double.IsNaN(val);
        }

        internal static String getDoubleString(double val)
        {
            // Cultures that use a comma as the decimal separator would print 1,5; the replace
            // turns it into 1.5.
            return val.ToString().Replace(",", ".");
        }

        internal static string ByteArrayToHexViaByteManipulation(byte[] bytes)
        {
            char[] hexChars = new char[bytes.Length * 2];
            for (int j = 0; j < bytes.Length; j++)
            {
                byte v = bytes[j];
                v = (byte)(v >> 4);
                // A nibble of 10 to 15 plus 55 lands on the letters A to F, and 0 to 9 plus 48
                // lands on the digits, so 0xAF gives A then F.
                hexChars[j * 2] = (char)(v > 9 ? v + 55 : v + 48);
                v = (byte)(bytes[j] & 0x0F);
                hexChars[j * 2 + 1] = (char)(v > 9 ? v + 55 : v + 48);
            }
            return new string(hexChars);
        }
    }
}
