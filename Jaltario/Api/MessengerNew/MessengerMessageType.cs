namespace Jaltario.Api.MessengerNew
{
    /// <summary>
    /// Типы по тз
    /// </summary>
    public enum MessengerMessageType
    {
        /// <summary>
        /// Сообщение в чат - 0
        /// </summary>
        MSG_TO_CHAT,

        /// <summary>
        /// Оператор в длинной очереди, требуется ожидание - 1
        /// </summary>
        OPERATOR_WAIT,

        /// <summary>
        /// Оператор подключен - 2
        /// </summary>
        OPERATOR_CONNECT,

        /// <summary>
        /// Оператор вышел - 3
        /// </summary>
        OPERATOR_EXIT,

        /// <summary>
        /// Оператор передал чат в другую штабную очередь, потребуется подключение нового оператора - 4
        /// </summary>
        OPERATOR_FORWARD,

        /// <summary>
        /// Сессия закрылась по таймауту - 5
        /// </summary>
        SYSTEM_TIMEOUT,

        /// <summary>
        /// Чат закрыт - 6
        /// </summary>
        CHAT_CLOSE,

        /// <summary>
        /// Авторизация 
        /// </summary>
        AUTH_REQUEST,

        /// <summary>
        /// Внутренний идентификатор чата
        /// </summary>
        INTERNAL_ID,

        /// <summary>
        /// маркер обновления для счетчика непрочитанных сообщений и очистки чата
        /// </summary>
        CHAT_UPDATE,
        /// <summary>
        /// Other names the callers use for the values above.
        /// </summary>
        Text = MSG_TO_CHAT
    }
}
