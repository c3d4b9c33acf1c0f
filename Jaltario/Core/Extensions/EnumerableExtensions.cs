/*
 * Adds an emptiness test for any sequence that also accepts null.
 */
using System.Collections;

namespace Jaltario.Core.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// True for a null sequence or one without items.
        /// </summary>
        public static bool IsEmpty(this IEnumerable source)
        {
            if (source == null)
            {
                return true;
            }

            // Only the first item is requested, so a lazy sequence is not walked in full.
            var enumerator = source.GetEnumerator();
            try
            {
                return !enumerator.MoveNext();
            }
            finally
            {
                (enumerator as System.IDisposable)?.Dispose();
            }
        }
    }
}
