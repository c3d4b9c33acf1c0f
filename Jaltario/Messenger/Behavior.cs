namespace Jaltario.Messenger
{
    public enum Behavior
    {
        /// <summary>
        /// Undefined is 0 and is used when the response carries no outcome.
        /// </summary>
        Undefined,  // Варианта ответа в апи мессенжера
        Error, // Ошибка
        Success // Успешно
    }
}
