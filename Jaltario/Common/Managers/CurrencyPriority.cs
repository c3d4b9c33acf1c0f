using System.Xml.Serialization;

namespace Jaltario.Common.Managers
{
    /// <summary>
    /// Bigger values sort first; First is int.MaxValue, then each level one lower, and None is 0 so
    /// it comes last.
    /// </summary>
    internal enum CurrencyPriority
    {
        /// <summary>
        /// Нет приоритета
        /// </summary>
        None = 0,

        /// <summary>
        /// Первый приоритет
        /// </summary>
        First = 2147483647,

        /// <summary>
        /// Второй приоритет
        /// </summary>
        Second = 2147483646,

        /// <summary>
        /// Третий приоритет
        /// </summary>
        Third = 2147483645
    }
}
