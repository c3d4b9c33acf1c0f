/*
 * Tutorial page that lets the user switch analytics consent and open the agreement link. The page
 * is offered only when the app configuration sets AnalyticsAgreement. ActionText has no backing
 * field and is computed from the setting on each read. For that reason ChangeSetting raises its
 * change notification by hand after updating the setting.
 */
using System;
using Caliburn.Micro;
using Jaltario.Common;
using Jaltario.Common.Configuration;
using Jaltario.Common.Managers;

namespace Jaltario.ViewModels.Tutorials
{
    public class AnalyticsAgreementTutorialViewModel : ViewModelBase, ITutorialViewModel
    {
        private readonly IAppConfigurations _appConfigurations;
        private readonly IUserSettings _userSettings;

        public string ActionText
        {
            get
            {
                // The button offers the opposite of the current state: when analytics is off it
                // offers to turn sending on.
                if (!_userSettings.AnalyticsIsEnabled)
                    return "Передавать данные";
                return "Не передавать данные";
            }
        }

        public AnalyticsAgreementTutorialViewModel(IAppConfigurations appConfigurations, IUserSettings userSettings)
        {
            _appConfigurations = appConfigurations;
            _userSettings = userSettings;
        }

        public void OpenAnalyticsAgreement()
        {
            AnalyticsManager.SendEvent("AnalyticsAgreementTutorialViewModel OpenAnalyticsAgreement");
            // RelativeOrAbsolute lets the Uri be built from the configured link even if it is not
            // in absolute form.
            SystemComponentsManager.BrowserStartAsync(new Uri(_appConfigurations.AnalyticsAgreementLink, UriKind.RelativeOrAbsolute));
        }
        public void ChangeSetting()
        {
            var result = !_userSettings.AnalyticsIsEnabled;
            // Disabling logs its event before the switch and enabling logs after it, so each event
            // is sent while analytics is still on.
            if (!result)
                AnalyticsManager.SendEvent("AnalyticsAgreementTutorialViewModel DisableAnalytics");
            _userSettings.AnalyticsIsEnabled = result;
            if (result)
                AnalyticsManager.SendEvent("AnalyticsAgreementTutorialViewModel EnabledAnalytics");
            // Needed because ActionText is computed, and nothing else signals that its text
            // changed.
            NotifyOfPropertyChange("ActionText");
        }
        public bool IsEnabled()
        {
            return _appConfigurations.AnalyticsAgreement;
        }
    }
}
