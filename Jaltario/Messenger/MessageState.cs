namespace Jaltario.Messenger
{
    /// <summary>
    /// состояние сообщения - видел ли его клиент или только отправил
    /// </summary>
    public enum MessageState : int
    {
        /// <summary>
        /// None is pinned to 0. Viewed and Sended follow at 1 and 2.
        /// </summary>
        None = 0,
        /// <summary>
        /// Видел клиент
        /// </summary>
        Viewed,
        /// <summary>
        /// Отправлено клиентом
        /// </summary>
        Sended,

        // The names the chat manager uses for the same states.
        Normal = None,
        Read = Viewed,
        Processed = Sended
    }
}
