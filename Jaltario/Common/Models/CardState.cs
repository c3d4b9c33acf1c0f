using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    /// <summary>
    /// Both none and unknown mean unknown; only active cards go into the finance products.
    /// </summary>
    public enum CardState
    {
        /// <summary>
        /// Неизвестно
        /// </summary>
        none = 0,

        /// <summary>
        /// Неизвестно
        /// </summary>
        unknown = 1,

        /// <summary>
        /// Закрыта
        /// </summary>
        closed = 2,

        /// <summary>
        /// Заблокирована
        /// </summary>
        blocked = 3,

        /// <summary>
        /// Ожидает пополнения
        /// </summary>
        replenishment = 4,

        /// <summary>
        /// Ожидает доставки
        /// </summary>
        delivery = 5,

        /// <summary>
        /// Устанавливает дату действия
        /// </summary>
        changing = 6,

        /// <summary>
        /// Новая, заявка на выпуск.
        /// </summary>
        ordered = 7,

        /// <summary>
        /// Активная
        /// </summary>
        active = 8,
        /// <summary>
        /// Values the callers name that the list above lacks.
        /// </summary>
        Lost,
        Stolen,
        /// <summary>
        /// Other names the callers use for the values above.
        /// </summary>
        Block = blocked,
        Blocked = blocked,
        Closed = closed,
        Normal = active
    }
}
