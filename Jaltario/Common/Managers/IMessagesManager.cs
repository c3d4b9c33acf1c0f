using System;
using System.Threading.Tasks;

namespace Jaltario.Common.Managers
{
    /// <summary>
    /// Сообщения пользователю, зависящие от профиля (УДБО, конфиденциальность).
    /// </summary>
    public interface IMessagesManager
    {
        Task<bool> ExecuteUdboSensitiveAction(Action action, string message = null);

        Task PrivacyPolicyMessage();
    }
}
