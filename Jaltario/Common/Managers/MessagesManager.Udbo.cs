/*
 * Checks the profile's UDBO flag: when it is set, runs the optional callback and returns true;
 * otherwise shows the given message, or a localized default, under a localized warning title and
 * returns false.
 */
using System;
using System.Threading.Tasks;
using Jaltario.Core.Interfaces;
using Jaltario.Core.Utils;
using Jaltario.Common.Utils;

namespace Jaltario.Common.Managers
{
    public partial class MessagesManager: IMessagesManager
    {
        public async Task<bool> CheckUdboAsync(string message, Action action = null)
        {
            if (_profileManager.HaveUdbo)
            {
                action?.Invoke();
                return true;
            }
            await _messageDialogService.ShowMessage(message ?? LocalizeStrings.Get("Для того чтобы открыть вклад, счет или цель, Вам необходимо обратиться в банк и заключить договор универсального банковского обслуживания (УДБО)"), LocalizeStrings.Get("Внимание!"));
            
            return false;
        }
    }
}
