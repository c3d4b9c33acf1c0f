namespace Jaltario.MessengerNew
{
    /// <summary>
    /// Состояния веб-сокет.
    /// </summary>
    public enum MesengerSocketState
    {
        /// <summary>
        /// Неопределенное.
        /// </summary>
        None = 0,

        /// <summary>
        /// Ошибка авторизации на сервере ЕРИБ.
        /// </summary>
        AuthEribSeverError = 400,

        /// <summary>
        /// Получение нового токена для мессенжера.
        /// </summary>
        ObsoleteToken = 403
    }
}
