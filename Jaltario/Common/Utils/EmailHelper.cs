/*
 * Tests a string against one anchored pattern: a dotted or quoted local part, then @, then a
 * bracketed four-number literal or a domain ending in a label of two or more letters.
 */
using System.Text.RegularExpressions;

namespace Jaltario.Common.Utils
{
    public static class EmailHelper
    {
        public static bool IsEmailAddress(string address)
        {
            return Regex.IsMatch(address, EmailRegexp);
        }

        public static string EmailRegexp =>
            @"^(([^<>()[\]\\.,;:\s@\""]+(\.[^<>()[\]\\.,;:\s@\""]+)*)|(\"".+\""))@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\])|(([a-zA-Z\-0-9]+\.)+[a-zA-Z]{2,}))$";

     }
}
