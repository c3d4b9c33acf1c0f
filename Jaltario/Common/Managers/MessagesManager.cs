/*
 * Wraps the dialog service for two user-facing messages: an action runner that defers to
 * CheckUdboAsync, and a localized privacy notice shown with a localized title.
 */
using System.Threading.Tasks;
using Jaltario.Common.Utils;
using Jaltario.Core.Interfaces;

namespace Jaltario.Common.Managers
{
    public partial class MessagesManager : IMessagesManager
    {
        private readonly IMessageDialogService _messageDialogService;
        private readonly IProfileManager _profileManager;

        public MessagesManager(IMessageDialogService messageDialogService, IProfileManager profileManager)
        {
            _messageDialogService = messageDialogService;
            _profileManager = profileManager;
        }

        /// <summary>
        /// Forwards to CheckUdboAsync with the message first and the action second, and returns its
        /// boolean result; the message defaults to null.
        /// </summary>
        public async Task<bool> ExecuteUdboSensitiveAction(System.Action action, string message = null)
        {
            return await CheckUdboAsync(message, action);
        }
        
        /// <summary>
        /// Returns the dialog task without awaiting it, so callers must await or observe it
        /// themselves.
        /// </summary>
        public Task PrivacyPolicyMessage()
        {
            return _messageDialogService.ShowMessage(LocalizeStrings.Get("  Приложению Сбербанк Онлайн необходимо определять Ваше местоположение для поиска ближайших к Вам банкоматов, платежных устройств, отделений Сбербанка и партнеров. Также приложению в определенных случаях нужен доступ к Вашим контактам, фотогалерее и камере. Мы не передаем Вашу информацию сторонним организациям и не храним ее у себя.\n  Вы можете в любое время отключить передачу этих данных в настройках приложения."),
                LocalizeStrings.Get("О конфиденциальности"));
        }
    }
}
