namespace Jaltario.Common.Managers
{
    /// <summary>
    /// A service shown in a group list with an icon, title and description.
    /// </summary>
    public interface IBankServiceGroupItem : IBankService
    {
        #region Свойства

        /// <summary>
        /// Иконка
        /// </summary>
        string Icon { get; }

        /// <summary>
        /// Заголовок
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Описание
        /// </summary>
        string Description { get; }

        #endregion Свойства
    }
}
