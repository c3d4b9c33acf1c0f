using Jaltario.Common.Models;

namespace Jaltario.Api.MessengerNew
{
    /// <summary>
    /// Who sent a chat message; the number values are part of the contract, so keep them stable.
    /// Date never comes from the server.
    /// </summary>
    public enum MessageOwnerType
    {
        /// <summary>
        /// Ошибка
        /// </summary>
        None = 0,

        /// <summary>
        /// Клиент
        /// </summary>
        Client = 1,

        /// <summary>
        /// Оператор
        /// </summary>
        Operator = 2,

        /// <summary>
        /// Системные сообщения
        /// </summary>
        System = 3,

        /// <summary>
        /// Дата, используется только как системное сообщение внутри UI
        /// </summary>
        Date = 4,
        /// <summary>
        /// Other names the callers use for the values above.
        /// </summary>
        Assistant = Operator
    }
}
