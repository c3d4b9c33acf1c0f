namespace Jaltario.Messenger
{
    public enum MessageOwnerType
    {
        /// <summary>
        /// None is 0. System and Date mark items that do not come from a person.
        /// </summary>
        None, //Неизвестно
        Client, // клиент
        Operator, // оперетор
        System, // сообщение нужное для приложения
        Date // Дата последний сообщений
    }
}
