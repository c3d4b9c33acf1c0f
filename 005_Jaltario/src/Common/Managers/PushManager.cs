using System.Threading.Tasks;
using Jaltario.Common.Configuration;
using Jaltario.Common.Extensions;
using Jaltario.Common.Interfaces;
using Jaltario.Core.Diagnostics;
using Jaltario.Core.Extensions;
using Jaltario.RequestManagers.Erib;
using Jaltario.RequestManagers.M.Api;
using Jaltario.RequestManagers.M.Api.MapplicationRequests;

namespace Jaltario.Common.Managers {
  public class PushManager : IPushManager {
    private readonly IEribRequestManager _eribRequestManager;
    private readonly IProfileManager _profileManager;
    private readonly IUserSettings _userSettings;
    private readonly IAppConfigurations _appConfigurations;
    private readonly IUserConfigurations _userConfigurations;
    private readonly IStatusMessageService _statusMessageService;

    public PushManager(IEribRequestManager eribRequestManager, IUserSettings userSettings,
                                   IProfileManager profileManager, IAppConfigurations appConfigurations, 
                                   IUserConfigurations userConfigurations, IStatusMessageService statusMessageService) {
      _eribRequestManager = eribRequestManager;
      _userSettings = userSettings;
      _profileManager = profileManager;
      _appConfigurations = appConfigurations;
      _userConfigurations = userConfigurations;
      _statusMessageService = statusMessageService;
    }

    /// <summary>
    /// Once push was enabled, settings may always be requested; otherwise the user needs UDBO and
    /// both push display options must be set.
    /// </summary>
    private bool PermissionsToRequestNotificationsSettings() {
      if (_userSettings.WasPushNotificationsEnabled) {
        return true;
      }

      return _profileManager.HaveUdbo && _userConfigurations.DisplayMethodNotifyPushMApi &&
             _userConfigurations.DisplayMethodNotifyPushMApiWP;
    }

    public async Task<bool> GetNotificationSettings() {
      if (!PermissionsToRequestNotificationsSettings()) {
        return false;
      }

      var settings = await _eribRequestManager.GetSettingsMApi();
      if (!settings.IsSuccessed) {
        settings.ShowStatusMessage(Common.StatusMessageInfoErrors);
        return false;
      }

      // The attribute name is a Russian server key that must match exactly. Push counts as on only
      // when the first value is "SMS_PUSH"; an empty Attr would throw.
      var sysAttr = settings.GetSysAttr("Типы сообщений");
      if (sysAttr == null) {
        return false;
      }

      return sysAttr.Attr[0].Val == "SMS_PUSH";
    }

    public async Task<bool> SetupNotificationsChannelToSms() {
      if (!PermissionsToRequestNotificationsSettings()) {
        return false;
      }

      // No request is sent when the configured method already equals the target, and that case
      // counts as success.
      if (_appConfigurations.NotificationMethod != EblpPushMethods.SMS) {
        var response = await _eribRequestManager.SetupNotificationsChannelToSms();
        if (!response.IsSuccessed) {
          _statusMessageService.CommonRequestError();
          return false;
        }
      }

      return true;
    }

    public async Task<bool> SetupNotificationsChannelToPush(bool isFirstLogin = false) {
      if (!PermissionsToRequestNotificationsSettings()) {
        return false;
      }

      if (_appConfigurations.NotificationMethod != EblpPushMethods.SMS_AND_PUSH) {
        var response = await _eribRequestManager.SetupNotificationsChannelToPush(_userSettings.SecurityToken, isFirstLogin);
        if (!response.IsSuccessed) {
          _statusMessageService.CommonRequestError();
          return false;
        }
      }

      return true;
    }

    public async Task<bool> UpdateSecurityToken(string token) {
      // The server receives the MD5 of the token, never the raw token; a null token fails here.
      var response = await _eribRequestManager.UpdateSecurityToken(token.ToMD5());
      if (!response.IsSuccessed) {
        _statusMessageService.CommonRequestError();
        return false;
      }

      return true;
    }
  }
}
