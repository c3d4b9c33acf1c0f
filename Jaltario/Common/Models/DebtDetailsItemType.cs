namespace Jaltario.Common.Models
{
    /// <summary>
    /// Base is pinned to 0, so an item whose type was never set renders as plain data.
    /// </summary>
    public enum DebtDetailsItemType
    {
        /// <summary>
        /// Обычный тип для любых данных.
        /// </summary>
        Base = 0,

        /// <summary>
        /// Разделитель.
        /// </summary>
        Separator,

        /// <summary>
        /// Кнопка "Помощь".
        /// </summary>
        Help,

        /// <summary>
        /// Кнопка для перехода на оплату.
        /// </summary>
        PayButton
    }
}
