/*
 * Backs the settings screen shown to a signed-in user: each toggle mirrors one stored user setting
 * and, when flipped, writes it back and sends an analytics event. The incognito and push toggles
 * also call out asynchronously: incognito writes the stored flag after the contacts call returns,
 * whatever its result, while push keeps its new value only if the push-channel switch succeeds.
 * Fields are seeded from the stored settings in the constructor, so the UI starts in sync without
 * firing any setter side effects. State stays at its default unless the view opens with the
 * AuthPush parameter.
 */
using System;
using Caliburn.Micro;
using Jaltario.Contacts;
using Jaltario.Core;
using Windows.UI;
using Jaltario.Common.Utils;
using Windows.UI.Xaml;
using Jaltario.Common;
using Jaltario.Common.Configuration;
using Jaltario.Common.Managers;
using Jaltario.Common.Services;

namespace Jaltario.ViewModels.Profile
{
    public class LoginedSettingsViewModel : SettingsViewModel
    {
        private readonly IUserSettings _userSettings;
        private readonly IProfileManager _profileManager;
        private readonly IContactsManager _phoneManager;
        private readonly IPushManager _pushManager;
        private readonly IUserConfigurations _userConfigurations;

        /// <summary>
        /// Written only in OnViewReady, so it keeps the enum's default value unless the view was
        /// opened with AuthPush.
        /// </summary>
        private SettingsVisualState _state;

        public override SettingsVisualState State
        {
            get { return _state; }
        }

        public string CustomUserName
        {
            // Falls back to a localized default label when no custom name is stored, so the row
            // never shows an empty or null value.
            get
            {
                var navigate = _userSettings.CustomUserName;
                return string.IsNullOrEmpty(_userSettings.CustomUserName) ? LocalizeStrings.Get("По умолчанию") : navigate;
            }
        }

        public void WelcomeClick()
        {
            NavigationService.NavigateToViewModel<WelcomeSettingsViewModel>();
        }

        public string SelectedRegion
        {
            get { return _profileManager.SelectedRegion.Description; }
        }

        public void RegionClick()
        {
            NavigationService.NavigateToViewModel<RegionsListViewModel>();
        }

        private bool _isIncognito;
        private bool _loanCardOfferIsOn;
        private bool _blockCardVisibleIsOn;
        private bool _isPushEnabled;
        private bool _analyticsIsEnabled;
        private bool _personalizationIsEnabled;

        public bool IsIncognito
        {
            get { return _isIncognito; }
            set
            {
                if (_isIncognito == value)
                    return;

                Set(ref _isIncognito, value);
                // Fire-and-forget: the async call returns at its first await, so the setter
                // finishes before the contacts update does.
                IncognitoAction();
                NotifyOfPropertyChange(() => IsIncognito);
            }
        }

        public async void IncognitoAction()
        {
            // Compares the stored flag with the new toggle value, so it only calls the contacts
            // manager when the value really changed.
            if (_userSettings.IsIncognito != IsIncognito)
            {
                var prevState = _userSettings.IsIncognito;
                var result = await _phoneManager.SetIncognito(IsIncognito);

                // The status message appears only when incognito goes from on to off and the call
                // reports success.
                if (result && !IsIncognito && prevState)
                {
                    _statusMessageService.SetDataToShow("Логотип Контосо в адресной книге напротив контактов появится в течение 30 минут");
                }
                // The stored flag is updated even when SetIncognito returns false.
                _userSettings.IsIncognito = IsIncognito;
                SendSettingAnalyticsEvent(IsIncognito ? "Settings Incognito On" : "Settings Incognito Off");
            }
        }

        public bool LoanCardOfferIsOn
        {
            get { return _loanCardOfferIsOn; }
            set
            {
                if (_loanCardOfferIsOn == value)
                    return;

                Set(ref _loanCardOfferIsOn, value);
                _userSettings.LoanCardOfferEnable = _loanCardOfferIsOn;
                SendSettingAnalyticsEvent(_loanCardOfferIsOn ? "Settings Bank Promo On" : "Settings Bank Promo Off");
                NotifyOfPropertyChange(() => LoanCardOfferIsOn);
            }
        }

        public bool BlockCardVisibleIsOn
        {
            get { return _blockCardVisibleIsOn; }
            set
            {
                if (_blockCardVisibleIsOn == value)
                    return;

                Set(ref _blockCardVisibleIsOn, value);
                _userSettings.ShowBlockCard = _blockCardVisibleIsOn;
                SendSettingAnalyticsEvent(_blockCardVisibleIsOn ? "Settings Blocked Cards On" : "Settings Blocked Cards Off");
                NotifyOfPropertyChange(() => BlockCardVisibleIsOn);
            }
        }

        public Visibility PushSettingsVisibility
        {
            // Shows the push row only when the user configuration enables it.
            get { return _userConfigurations.DisplayMethodNotifyPushMApiWP ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>
        /// Starts true so the push toggle is usable until a channel change is in flight.
        /// </summary>
        private bool _pushToggleIsEnabled = true;

        /// <summary>
        /// Задается при выполнении запроса на изменение полделия ПУШ (для избежания многократного выполнения)
        /// </summary>
        public bool PushToggleIsEnabled
        {
            get
            {
                return _pushToggleIsEnabled;
            }

            set
            {
                if (_pushToggleIsEnabled == value)
                {
                    return;
                }

                _pushToggleIsEnabled = value;
                NotifyOfPropertyChange(() => PushToggleIsEnabled);
            }
        }

        public bool IsPushEnabled
        {
            get { return _isPushEnabled; }
            // The backing field is not set here; ChangePushSettings sets it only after the channel
            // switch succeeds.
            set
            {
                if (_isPushEnabled == value)
                    return;

                ChangePushSettings(value);
                // Raised before the async switch finishes, so bindings read the old value at this
                // point.
                NotifyOfPropertyChange(() => IsPushEnabled);
            }
        }

        private async void ChangePushSettings(bool value)
        {
            // Disables the toggle for the duration of the request, so repeated taps cannot start
            // overlapping channel changes.
            PushToggleIsEnabled = false;

            bool isOk;
            if (value == true)
            {
                // On selects the push channel and off the SMS channel; both report success as a
                // bool.
                isOk = await _pushManager.SetupNotificationsChannelToPush(false);
            }
            else
            {
                isOk = await _pushManager.SetupNotificationsChannelToSms();
            }

            if (isOk)
            {
                Set(ref _isPushEnabled, value);
                SendSettingAnalyticsEvent(value ? "Settings Notification On" : "Settings Notification Off");
            }
            else
                NotifyOfPropertyChange("IsPushEnabled");

            PushToggleIsEnabled = true;
        }

        public bool AnalyticsIsEnabled
        {
            get
            {
                return _analyticsIsEnabled;
            }
            set
            {
                if (_analyticsIsEnabled == value)
                    return;

                Set(ref _analyticsIsEnabled, value);
                // The Off event goes out before the stored flag turns false and the On event after
                // it turns true, so each event is sent while _userSettings.AnalyticsIsEnabled is
                // still true.
                if (!_analyticsIsEnabled)
                {
                    SendSettingAnalyticsEvent("Settings Analytics Off");
                }
                _userSettings.AnalyticsIsEnabled = _analyticsIsEnabled;
                if (_analyticsIsEnabled)
                {
                    SendSettingAnalyticsEvent("Settings Analytics On");
                }
                NotifyOfPropertyChange(() => AnalyticsIsEnabled);
            }
        }

        public bool PersonalizationIsEnabled
        {
            get { return _personalizationIsEnabled; }
            set
            {
                if (_personalizationIsEnabled == value)
                    return;

                Set(ref _personalizationIsEnabled, value);
                _userSettings.PersonalizationIsEnabled = _personalizationIsEnabled;
                // Compares with the value in effect for the current session: if it was true,
                // switching off shows the message, and switching back on matches it again, so no
                // message appears.
                if (_personalizationIsEnabled!=_userSettings.PersonalizationIsEnabledCurent)
                    _statusMessageService.SetDataToShow("Изменения будут применены при следующей авторизации в приложении");
                NotifyOfPropertyChange(() => PersonalizationIsEnabled);
            }
        }

        public LoginedSettingsViewModel(IUserConfigurations userConfigurations, IUserSettings userSettings, IProfileManager profileManager, IContactsManager phoneManager, IPushManager pushManager, IAppConfigurations appConfigurations)
        {
            _userSettings = userSettings;
            _userConfigurations = userConfigurations;
            _profileManager = profileManager;
            _phoneManager = phoneManager;
            _pushManager = pushManager;
            // Fields are set directly, bypassing the setters, so loading the screen sends no
            // analytics events and makes no network or contacts calls.
            _blockCardVisibleIsOn = _userSettings.ShowBlockCard;

            _loanCardOfferIsOn = _userSettings.LoanCardOfferEnable;

            _isIncognito = _userSettings.IsIncognito;

            _analyticsIsEnabled = _userSettings.AnalyticsIsEnabled;
            _personalizationIsEnabled = _userSettings.PersonalizationIsEnabled;
            _isPushEnabled = _userSettings.IsPushEnabled;
        }

        protected override void OnViewReady(object view)
        {
            base.OnViewReady(view);

            // Parameter comes from the base class; only AuthPush changes State, and the
            // notification lets the view switch to that state once it is ready.
            if (Parameter == SettingsVisualState.AuthPush)
            {
                _state = SettingsVisualState.AuthPush;
                NotifyOfPropertyChange("State");
            }
        }
    }
}
