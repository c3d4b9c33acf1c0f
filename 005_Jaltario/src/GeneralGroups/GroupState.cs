namespace Jaltario.GeneralGroups
{
    /// <summary>
    /// Состояние группы.
    /// </summary>
    public enum GroupState
    {
        /// <summary>
        /// Скрытый.
        /// </summary>
        Hide,

        /// <summary>
        /// Краткий.
        /// </summary>
        Short,

        /// <summary>
        /// Полный.
        /// </summary>
        Full
    }
}
