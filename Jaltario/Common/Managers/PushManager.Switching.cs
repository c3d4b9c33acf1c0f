/*
 * Reads and switches the push notification channels for login and operations events on the server,
 * and registers the device push token. Each switching method first checks
 * PermissionsToRequestNotificationsSettings, then reads the current channels through
 * _eribRequestManager.PushSettings and picks the ChooseNotificationType requests to send.
 * _userSettings is shared state. TurnOnPushNotificationsAsync saves the channels it finds before
 * switching to push, and TurnOffPushNotificationsAsync reads the saved operations channel back to
 * restore it. All three switching methods update IsPushEnabled. TryUpdateTokenAsync chooses
 * PushEnable or PushUpdate by whether a PushSecurityToken is already stored.
 */
using System;
using Jaltario.Common.Events;
using System.Threading.Tasks;
using Jaltario.Common.Enums;
using Jaltario.Common.Managers;
using Jaltario.Interfaces;
using Jaltario.Interfaces.EventArguments;
using Jaltario.Interfaces.EventAggregators;
using Jaltario.Interfaces.Managers;
using Jaltario.Interfaces.Requests.Base;
using Jaltario.Interfaces.Services;
using Jaltario.Interfaces.Settings;
using AuthenticationType = Jaltario.Common.Enums.AuthenticationType;
using Jaltario.Common.Contracts;
using Jaltario.Common.Models;
using Jaltario.Common.Models.Base;
using Jaltario.Common.Models.Operations;
using Jaltario.Common.Requests.Operations;

namespace Jaltario.Common.Managers
{
    /// <summary>
    /// Менеджер для операций с push-уведомлениями
    /// </summary>
    public partial class PushManager : IPushManager
    {
        /// <summary>
        /// Метод определяющий необходимость запроса настроек о п пуш-уведомлениях у сервера
        /// и определяющий состояние типов push-уведомлений, при необходимости отправляет запрос настроек типов оповещений
        /// </summary>
        public async Task<bool> IsPushEnabled()
        {
            if (PermissionsToRequestNotificationsSettings() == false)
            {
                return false;
            }

            var settings = await _eribRequestManager.PushSettings();

            // A failed status or a missing Login or Operations block returns false and leaves the
            // stored IsPushEnabled flag unchanged.
            if (settings.Status.Code != Code.Success || settings.Login == null || settings.Operations == null)
            {
                return false;
            }

            // Push counts as enabled if either channel is push. For example, login on sms and
            // operations on push gives true.
            if (settings.Login?.Code.Value == NotificationsChannelType.push ||
                settings.Operations?.Code.Value == NotificationsChannelType.push)
            {
                _userSettings.IsPushEnabled = true;
            }
            else
            {
                _userSettings.IsPushEnabled = false;
            }

            return _userSettings.IsPushEnabled;
        }

        /// <summary>
        /// Метод отключения push-уведомлений
        /// </summary>
        public async Task<bool> TurnOffPushNotificationsAsync()
        {
            if (PermissionsToRequestNotificationsSettings() == false)
            {
                return false;
            }

            var settingsResponse = await _eribRequestManager.PushSettings();

            // On a failed read the status is handed to the message service for display, and no
            // channel is changed.
            if (settingsResponse.Status.Code != Code.Success)
            {
                _statusMessageService.SetDataToShowAsync(settingsResponse.Status);
                return false;
            }

            // Login already on sms and operations either off or back on the saved channel means
            // push is already off. The flag is cleared without sending any requests.
            if (settingsResponse.Login.Code.Value == NotificationsChannelType.sms &&
                (settingsResponse.Operations.Code.Value == NotificationsChannelType.none
                 || settingsResponse.Operations.Code.Value == _userSettings.OperationsNotificationsSetting))
            {
                _userSettings.IsPushEnabled = false;
                return true;
            }

            // When operations notifications are off on the server, the saved setting becomes none.
            // The restore request below then keeps them off instead of sending an older saved
            // channel.
            if (settingsResponse.Operations.Code.Value == NotificationsChannelType.none)
            {
                _userSettings.OperationsNotificationsSetting = NotificationsChannelType.none;
            }

            // Login goes back to sms. Operations goes back to the channel that
            // TurnOnPushNotificationsAsync saved before it switched them to push.
            var setLogin = _eribRequestManager.ChooseNotificationType(NotificationsEventType.login, NotificationsChannelType.sms);
            var loginResponse = await setLogin;

            var setOperations = _eribRequestManager.ChooseNotificationType(NotificationsEventType.operations, _userSettings.OperationsNotificationsSetting);
            var operationsResponse = await setOperations;

            // The local flag is cleared and the device push registration removed only when both
            // channel requests succeed. Otherwise false is returned and IsPushEnabled stays as it
            // was.
            if (loginResponse.Status.Code == Code.Success && operationsResponse.Status.Code == Code.Success)
            {
                _userSettings.IsPushEnabled = false;
                _eribRequestManager.PushRemove();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Метод включения push-уведомлений
        /// Если во время запуска запроса у нас уже установлены
        /// необходимые настройки - мы просто оставляем пуши включенными
        /// иначе - выставляем пуши на канал "login",
        /// пытаемся восстановить изначальные настройки после выхода из системы
        /// </summary>
        public async Task<bool> TurnOnPushNotificationsAsync(bool isFirstLogin = false)
        {
            if (PermissionsToRequestNotificationsSettings() == false)
            {
                return false;
            }
            
            var getPushResponse = await _eribRequestManager.PushSettings();

            if (getPushResponse.Status.Code != Code.Success)
            {
                // On first login a failed read is not shown to the user and simply returns false.
                if (!isFirstLogin)
                {
                    _statusMessageService.SetDataToShowAsync(getPushResponse.Status);
                }
                return false;
            }

            // Login on push with operations on push or off is treated as already enabled. Both
            // flags are set with no further requests.
            if (getPushResponse.Login.Code.Value == NotificationsChannelType.push &&
                (getPushResponse.Operations.Code.Value == NotificationsChannelType.push
                 || getPushResponse.Operations.Code.Value == NotificationsChannelType.none))
            {
                _userSettings.IsPushEnabled = true;
                _userSettings.WasPushNotificationsEnabled = true;
                return true;
            }

            var setLoginToPush = _eribRequestManager.ChooseNotificationType(NotificationsEventType.login, NotificationsChannelType.push);

            var enableLoginPushResponse = await setLoginToPush;

            // If switching login to push fails, nothing is saved and the flags are left unchanged.
            if (enableLoginPushResponse.Status.Code != Code.Success)
            {
                return false;
            }

            _userSettings.IsPushEnabled = true;
            // The channels read before any switching are saved here. TurnOffPushNotificationsAsync
            // later uses the operations value to restore it.
            _userSettings.OperationsNotificationsSetting = getPushResponse.Operations.Code.Value;
            _userSettings.LoginNotificationsSetting = getPushResponse.Login.Code.Value;

            var isSuccessSet = true;

            // Operations that were off stay off. Only a channel that was in use, such as sms, is
            // moved to push.
            if (getPushResponse.Operations.Code.Value != NotificationsChannelType.none)
            {
                var setOperationPush = _eribRequestManager.ChooseNotificationType(NotificationsEventType.operations, NotificationsChannelType.push);
                var setOperationResponse = await setOperationPush;
                // &= keeps a single failure. For example, login switched but operations refused
                // leaves isSuccessSet false.
                isSuccessSet &= setOperationResponse.Status.Code == Code.Success;
            }

            // The device is registered with the stored security token only when every channel
            // change succeeded; a refused registration is a failure. With no token stored yet the
            // device is registered later, when TryUpdateTokenAsync gets the token.
            if (isSuccessSet)
            {
                var enablePushResponse = await _eribRequestManager.PushEnable(_userSettings.PushSecurityToken);
                isSuccessSet &= string.IsNullOrEmpty(_userSettings.PushSecurityToken) || enablePushResponse.Status.Code == Code.Success;
            }

            // WasPushNotificationsEnabled records the overall outcome. IsPushEnabled is already
            // true from the login switch even when a later step failed.
            _userSettings.WasPushNotificationsEnabled = isSuccessSet;
            return isSuccessSet;
        }

        /// <summary>
        /// Метод для установки нового push-токена
        /// Если у нас ещё не сохранён токен безопасности push-уведомлений - 
        /// делает запрос "PushEnable" для установки push-токена
        /// иначе запрос "PushUpdate" для обновления push-токена
        /// </summary>
        public async Task<bool> TryUpdateTokenAsync(string token)
        {
            // Without a token or a stored MGUID no request is sent.
            if (string.IsNullOrEmpty(token) || string.IsNullOrEmpty(_userSettings.MGUID))
            {
                return false;
            }

            EmptyResponse pushSettings;

            try
            {
                // With no stored security token the device is registered with PushEnable.
                // Otherwise the existing registration is updated with PushUpdate.
                pushSettings = string.IsNullOrEmpty(_userSettings.PushSecurityToken)
                    ? await _eribRequestManager.PushEnable(token)
                    : await _eribRequestManager.PushUpdate(token);
            }
            catch
            {
                return false;
            }

            // A null response compares unequal to Success, so it also yields false.
            return pushSettings?.Status.Code == Code.Success;
        }
    }
}
