namespace Jaltario.Common.Models
{
    /// <summary>
    /// There is no none member, so login is 0 and is also the value of an unset field.
    /// </summary>
    public enum NotificationsEventType
    {
        /// <summary>
        /// Вход.
        /// </summary>
        login,
        /// <summary>
        /// Помощь.
        /// </summary>
        help,
        /// <summary>
        /// Операции по карте.
        /// </summary>
        operations,
        /// <summary>
        /// Информирование о задолженности.
        /// </summary>
        invoiced,
        /// <summary>
        /// Подтверждение операции.
        /// </summary>
        operationConfirm,
        /// <summary>
        /// Транзакции.
        /// </summary>
        transaction
    }
}
