namespace Jaltario.GeneralGroups
{
    /// <summary>
    /// Элемент статистики.
    /// </summary>
    public interface IStatisticItem
    {
        /// <summary>
        /// Идентификатор для статистики.
        /// </summary>
        string StatisticId { get; }
    }
}
