namespace Jaltario.MobileBank
{
    public enum PhoneNumberState
    {
        /// <summary>
        /// None is 0 and covers a phone number whose state was not set.
        /// </summary>
        None,
        /// <summary>
        /// Связан
        /// </summary>
        Linked,
        /// <summary>
        /// Можно связать
        /// </summary>
        AvailableToLink,
        /// <summary>
        /// Можно удалить
        /// </summary>
        AvailableToDelete,
        /// <summary>
        /// Можно изменить
        /// </summary>
        AvailableToChange,
        /// <summary>
        /// Заявка сформирована
        /// </summary>
        Dispatched,

        // A change was sent and is still being processed.
        Pending = Dispatched
    }
}
