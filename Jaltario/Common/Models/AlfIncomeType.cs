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
        outcome,
        /// <summary>
        /// Values the callers name that the list above lacks.
        /// </summary>
        IncomeAndWithdrawal,
        /// <summary>
        /// Other names the callers use for the values above.
        /// </summary>
        Expend = outcome
    }
}
