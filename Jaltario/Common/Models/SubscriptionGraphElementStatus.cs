namespace Jaltario.Common.Models
{
    /// <summary>
    /// Состояние элемента графика для продуктов типа подписки
    /// </summary>
    public enum SubscriptionGraphElementStatus
    {
        /// <summary>
        /// none is 0, so an element whose status was not set is distinct from NEW.
        /// </summary>
        none,
        /// <summary>
        /// Новая
        /// </summary>
        NEW,

        /// <summary>
        /// Отменена
        /// </summary>
        CANCELED,

        /// <summary>
        /// Исполнена
        /// </summary>
        DONE
    }
}
