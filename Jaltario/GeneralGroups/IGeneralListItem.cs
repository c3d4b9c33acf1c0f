namespace Jaltario.GeneralGroups
{
    /// <summary>
    /// Элемент списка.
    /// </summary>
    public interface IGeneralListItem
    {
        /// <summary>
        /// Тип элемента.
        /// </summary>
        GeneralListItemType Type { get; }

        /// <summary>
        /// Группа.
        /// </summary>
        IGeneralGroup Group { get; }

        /// <summary>
        /// Содержимое.
        /// </summary>
        object Content { get; }

        /// <summary>
        /// Ключ шаблона DateTemplate
        /// </summary>
        string TemplateKey { get; }
    }
}
