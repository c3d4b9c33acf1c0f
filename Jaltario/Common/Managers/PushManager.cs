/*
 * Holds the dependencies for push notifications and exposes public entry points that each forward
 * to a private async operation. These read whether push is enabled, switch the notification
 * channel to SMS or to push, and update the security token. A helper decides whether notification
 * settings may be requested.
 */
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
  public partial class PushManager : IPushManager {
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
    /// True at once if push notifications were enabled before. Otherwise it is true only when the
    /// profile reports HaveUdbo and both push display flags in the user configuration are set.
    /// </summary>
    private bool PermissionsToRequestNotificationsSettings() {
      if (_userSettings.WasPushNotificationsEnabled) {
        return true;
      }

      return _profileManager.HaveUdbo && _userConfigurations.DisplayMethodNotifyPushMApi &&
             _userConfigurations.DisplayMethodNotifyPushMApiWP;
    }

    public async Task<bool> GetNotificationSettings() {
      return await IsPushEnabled();
    }

    public async Task<bool> SetupNotificationsChannelToSms() {
      return await TurnOffPushNotificationsAsync();
    }

    /// <summary>
    /// isFirstLogin is passed straight to the turn-on operation, and its result is returned
    /// unchanged.
    /// </summary>
    public async Task<bool> SetupNotificationsChannelToPush(bool isFirstLogin = false) {
      return await TurnOnPushNotificationsAsync(isFirstLogin);
    }

    public async Task<bool> UpdateSecurityToken(string token) {
      return await TryUpdateTokenAsync(token);
    }
  }
}
