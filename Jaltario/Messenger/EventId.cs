namespace Jaltario.Messenger
{
    /// <summary>
    /// Возможные события для аналинитки.
    /// </summary>
    public enum EventId
    {
        /// <summary>
        /// Undefined is 0. The other values follow declaration order.
        /// </summary>
        Undefined,      // не определено
        /// <summary>
        /// Append new events at the end so the existing values keep their numbers.
        /// </summary>
        GetUfsSession,  // Запрос на получения ufs_session_id
        GetEribSession, // Запрос на получение токена для мессенжера
        Registration,   // Регистрация в чате
        GetDictionary,  // Запрос справочника в чате
        SendMessage,     // Отправка сообщения
        /// <summary>
        /// Other names the callers use for the values above.
        /// </summary>
        ERIBError = GetEribSession,
        MessengerConversation = Registration,
        MessengerSystemStandardMessagesError = GetDictionary,
        MessengerSend = SendMessage
    }
}
