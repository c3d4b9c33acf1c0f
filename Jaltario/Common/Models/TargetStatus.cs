namespace Jaltario.Common.Models
{
    /// <summary>
    /// none is 0. The account states come first, followed by the claim states.
    /// </summary>
    public enum TargetStatus
    {
        /// <summary>
        /// Append new statuses at the end so the existing values keep their numbers.
        /// </summary>
        none,
        accountDisabled, //карточный счет заблокирован
        accountClosed, //карточный счет закрыт
        accountUnavailable, //карточный счет пока недоступен для исполнения
        accountEnabled, //карточный счет доступен
        claimExecuted, //заявка выполнена
        claimDelayed, //заявка отложена
        claimNotConfirmed, //еще не подтверждена
        claimRefused //заявка отказана
    }
}
