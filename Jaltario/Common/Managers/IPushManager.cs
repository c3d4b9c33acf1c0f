using System.Threading.Tasks;

namespace Jaltario.Common.Managers
{
    /// <summary>
    /// Настройка канала уведомлений (SMS или push) и регистрация push-токена на сервере.
    /// </summary>
    public interface IPushManager
    {
        Task<bool> GetNotificationSettings();

        Task<bool> SetupNotificationsChannelToSms();

        Task<bool> SetupNotificationsChannelToPush(bool isFirstLogin = false);

        Task<bool> UpdateSecurityToken(string token);
    }
}
