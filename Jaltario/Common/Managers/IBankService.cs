/*
 * A bank service carries its type and an enabled flag, can be run through IBankServiceAction, and
 * WithAnalitycsParam returns another action for a given from string.
 */
using Jaltario.Common.Models;

namespace Jaltario.Common.Managers
{
    public interface IBankService : IBankServiceAction
    {
        #region Свойства

        BankServiceType Type { get; }

        bool IsEnabled { get; }

        #endregion Свойства

        #region Методы

        IBankServiceAction WithAnalitycsParam(string from);

        #endregion Методы
    }
}
