namespace Jaltario.Common.Models
{
    /// <summary>
    /// Direction of an operation; none means unknown.
    /// </summary>
    public enum AlfIncomeType
    {
        /// <summary>
        /// Не определено
        /// </summary>
        none,

        /// <summary>
        /// Доход
        /// </summary>
        income,

        /// <summary>
        /// Расход
        /// </summary>
        outcome
    }
}
