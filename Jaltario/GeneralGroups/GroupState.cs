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
        Full,
        /// <summary>
        /// Other names the callers use for the values above.
        /// </summary>
        CollapsedOnPage = Hide,
        Minimal = Hide,
        CollapsedOnPanel = Short,
        ShortExpanded = Short,
        Expanded = Full,
        FullExpanded = Full,
        Maximized = Full,
        Show = Full,
        Доступен = Full
    }
}
