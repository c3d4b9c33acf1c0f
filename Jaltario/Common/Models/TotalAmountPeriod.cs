namespace Jaltario.Common.Models
{
    /// <summary>
    /// none is 0. The periods are listed from shortest to longest.
    /// </summary>
    public enum TotalAmountPeriod
    {
        /// <summary>
        /// Appending new periods keeps the order of the existing members.
        /// </summary>
        none,
        /// <summary>
        /// В день.
        /// </summary>
        IN_DAY,
        /// <summary>
        /// В неделю.
        /// </summary>
        IN_WEEK,
        /// <summary>
        /// В декаду.
        /// </summary>
        IN_TENDAY,
        /// <summary>
        /// В месяц.
        /// </summary>
        IN_MONTH,
        /// <summary>
        /// В квартал.
        /// </summary>
        IN_QUARTER,
        /// <summary>
        /// В год.
        /// </summary>
        IN_YEAR
    }
}
