namespace Jaltario.MessengerNew
{
    /// <summary>
    /// Тип сообщения команды.
    /// </summary>
    public enum CommandMessageType
    {
        /// <summary>
        /// Текстовое.
        /// </summary>
        Text = 0,

        /// <summary>
        /// Событие диалога создано.
        /// </summary>
        ChatCreatedEvent = 1,

        /// <summary>
        /// Команда.
        /// </summary>
        Command = 6
    }
}
