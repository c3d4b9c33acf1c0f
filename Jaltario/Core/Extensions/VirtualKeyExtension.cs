/*
 * Converts a digit key from the main row or the numeric keypad to its digit text by subtracting
 * that range's zero key, so NumberPad7 gives "7".
 */
using Windows.System;

namespace Jaltario.Core.Extensions
{
    // ReSharper disable once UnusedMember.Global
    public static class VirtualKeyExtension
    {
        public static string NumberToString(this VirtualKey key)
        {
            return ((int) key - (int) GetZero(key)).ToString();
        }

        private static VirtualKey GetZero(VirtualKey key)
        {
            if ((int) VirtualKey.Number0 <= (int) key && (int) key <= (int) VirtualKey.Number9)
                return VirtualKey.Number0;

            if ((int) VirtualKey.NumberPad0 <= (int) key && (int) key <= (int) VirtualKey.NumberPad9)
                return VirtualKey.NumberPad0;

            // Any other key subtracts None, which is 0, so the raw key code comes back as text: A
            // gives "65".
            return VirtualKey.None;
        }
    }
}
