using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    /// <summary>
    /// Two sets of statuses: the upper-case ones from 1 to 6 and mixed-case ones from 7, so NEW and
    /// New are different values.
    /// </summary>
    public enum AutoPaymentStatus
    {
        /// <summary>
        /// Неизвестно
        /// </summary>
        none = 0,

        /// <summary>
        /// Новый
        /// </summary>
        NEW = 1,

        /// <summary>
        /// Активный
        /// </summary>
        ACTIVE = 2,

        /// <summary>
        /// Проведение операции
        /// </summary>
        UPDATING = 3,

        /// <summary>
        /// Заблокирован
        /// </summary>
        BLOCKED = 4,

        /// <summary>
        /// Удален
        /// </summary>
        DELETED = 5,

        /// <summary>
        /// Не корректный ответ от сервиса распознования назначения
        /// </summary>
        NO_CREATE = 6,

        New = 7,
        OnRegistration = 8,
        Confirmed = 9,
        Active = 10,
        WaitForAccept = 11,
        ErrorRegistration = 12,
        Paused = 13,
        Closed = 14
    }
}
