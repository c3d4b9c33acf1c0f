namespace Jaltario.GeneralGroups
{
    /// <summary>
    /// Тип элемента списка.
    /// </summary>
    public enum GeneralListItemType
    {
        /// <summary>
        /// Загологвок группы.
        /// </summary>
        Header,

        /// <summary>
        /// Обычный элемент.
        /// </summary>
        NotClickedItem,

        /// <summary>
        /// Элемент, взаимодействие с которым нужно фиксировать статистикой.
        /// </summary>
        ClickedItem,
        /// <summary>
        /// Other names the callers use for the values above.
        /// </summary>
        GeneralGroupHeader = Header,
        Заголовок = Header,
        Footer = NotClickedItem,
        Content = ClickedItem,
        Item = ClickedItem,
        MultiGroupItem = ClickedItem,
        Обычный = ClickedItem
    }
}
