// Stand-in for WinRTXamlToolkit.Tools.EnumerableExtensions (WinRT XAML Toolkit): ForEach over any sequence.
using System;
using System.Collections.Generic;

namespace WinRTXamlToolkit.Tools
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Runs the action on each element, at once, in order.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> list, Action<T> action)
        {
            foreach (var item in list)
            {
                action(item);
            }
        }
    }
}
