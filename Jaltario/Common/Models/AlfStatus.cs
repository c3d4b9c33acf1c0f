using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    /// <summary>
    /// Values follow the server codes, so keep them; none means an error.
    /// </summary>
    public enum AlfStatus
    {
        /// <summary>
        /// Ошибка
        /// </summary>
        none = 0,

        /// <summary>
        /// Не установлено соединение
        /// </summary>
        notConnected = 1,

        /// <summary>
        /// История операций отсутствует
        /// </summary>
        noOperations = 2,

        /// <summary>
        /// Ок
        /// </summary>
        connected = 3,

        /// <summary>
        /// Нет карт для доступа
        /// </summary>
        noProducts = 4
    }
}
