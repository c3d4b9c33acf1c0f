namespace Jaltario.Messenger
{
    //Тип сообщения
    public enum MessengerMessageType
    {
        /* Входящие сообщения будут иметь тип */
        MSG_TO_CHAT, // обычное сообщение

        /// <summary>
        /// The members above RETAIL_TYPING are incoming types. The name of each member is its wire
        /// name.
        /// </summary>
        OPERATOR_WAIT, //сообщение для оператора
        OPERATOR_CONNECT, //сообщение для оператора
        OPERATOR_EXIT, //сообщение для оператора
        OPERATOR_FORWARD, //сообщение для оператора
        SYSTEM_TIMEOUT, //сообщение для оператора
        CHAT_CLOSE, //сообщение для оператора

        /// <summary>
        /// The order is fixed, so insert new incoming types before RETAIL_TYPING.
        /// </summary>
        AUTH_REQUEST, //сообщение для оператора

        INTERNAL_ID, //сообщение для оператора
        CHAT_UPDATE,//сообщение для оператора

        /* Отправление будет иметь тип */
        RETAIL_TYPING, //Для создания задержки в чате, чтобы нельзя было отправить сообщение пока реврайт не пришел

        /// <summary>
        /// MSG_STATE is outgoing and reports whether a message was read.
        /// </summary>
        MSG_STATE, // Прочитанно или нет сообщение

        // The names the chat manager uses: a chat text, a text the user typed, a system notice and
        // the closing of the chat that brings the rating.
        Text = MSG_TO_CHAT,
        UserMessage = MSG_TO_CHAT,
        System = SYSTEM_TIMEOUT,
        RatingNotification = CHAT_CLOSE
    }
}
