/*
 * Backs the settings screen. It offers a tile background choice and GPS, camera and contacts
 * toggles, each saved to IAppSettings and each limited by what the system allows, plus links to
 * the privacy, license and analytics documents. The constructor gets its services from IoC and
 * loads the saved values straight into the backing fields. OnActivate subscribes to app resume and
 * geolocation status changes, and OnDeactivate unsubscribes; after a short delay these handlers
 * re-raise change notifications so the UI reads the capabilities again. Every user action sends an
 * analytics event tagged with the login state.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Jaltario.Api;
using Jaltario.Common;
using Jaltario.Common.Configuration;
using Jaltario.Common.Db;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Managers;
using Jaltario.Common.Utils;
using Jaltario.Core;
using Jaltario.Core.Interfaces;
using Jaltario.Core.Utils;
using Jaltario.Models;
using Jaltario.Strings;
using Jaltario.Utils;
using Jaltario.ViewModels.Base;
using Jaltario.ViewModels.Tools;
using Caliburn.Micro;
using Windows.Storage.Streams;
using Windows.System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media.Imaging;
using AuthorizationType = Jaltario.Common.AuthorizationType;
using Visibility = Windows.UI.Xaml.Visibility;

namespace Jaltario.ViewModels.Profile
{
    public class SettingsViewModel : LoadingViewModelBase
    {
        #region Fields
        protected readonly IAppSettings _applicationSettings;
		protected readonly ICapabilitiesService _capabilitiesService; 
		protected readonly ISystemComponentsManager _systemComponentManager;
		protected readonly IStatusMessageService _statusMessageService;
		protected readonly IMessagesManager _messagesManager;
        protected readonly IGeoInfoService _geoInfoService;
		protected readonly IAppConfigurations _appConfigurations;
		/// <summary>
		/// Read once in the constructor. When false, camera and contacts count as enabled whatever
		/// the capability service says, and the GPS settings link uses the other URI.
		/// </summary>
		private readonly bool _isWindow10;
		private SettingsVisualState _state;
      
        /// <summary>
        /// Sent as the "Auth" parameter with every analytics event from SendSettingAnalyticsEvent.
        /// </summary>
        private string IsLoggedAnalyticsParam => State == SettingsVisualState.Auth ? "Yes" : "No";
	    /// <summary>
	    /// Depends only on State, which the base getter fixes at NoAuth, so here this is true only
	    /// when a derived class returns Auth.
	    /// </summary>
	    private bool IsLogined => State == SettingsVisualState.Auth;

      
        #endregion

        #region Properties

		public virtual SettingsVisualState State
		{
		    get { return SettingsVisualState.NoAuth; }
		}
        /// <summary>
        /// Writes _state, which the State getter does not read, so changing Parameter does not
        /// affect IsLogined or the analytics tag.
        /// </summary>
        public SettingsVisualState Parameter
        {
            get { return _state; }
            set
            {
                if (_state != value)
                {
                    _state = value;
                    NotifyOfPropertyChange(() => Parameter);
                }
               
            }
        }
        public Visibility LicenseAgreementVisibility { get { return (_appConfigurations.LicenseAgreement) ? Visibility.Visible : Visibility.Collapsed; } }
        /// <summary>
        /// Collapsed whenever the user is not logged in; otherwise the AnalyticsAgreement config
        /// flag decides. PersonalizationSettingVisible below follows the same rule with
        /// PersonalizationEnabled.
        /// </summary>
        public Visibility AnalyticsSettingVisible { get {return IsLogined? ( (_appConfigurations.AnalyticsAgreement) ? Visibility.Visible : Visibility.Collapsed ):  Visibility.Collapsed; } }
        public Visibility PersonalizationSettingVisible { get { return IsLogined ? ((_appConfigurations.PersonalizationEnabled) ? Visibility.Visible : Visibility.Collapsed) : Visibility.Collapsed; } }

        private ObservableCollection<TileBackground> _tileBackgrounds;
		public ObservableCollection<TileBackground> TileBackgrounds
        {
            get { return _tileBackgrounds; }
            set
            {
                if (Equals(_tileBackgrounds, value)) return;
                _tileBackgrounds = value;
                this.NotifyOfPropertyChange(() => TileBackgrounds);

            }
        }

        private TileBackground _selectedTileBackground;

        public TileBackground SelectedTileBackground
        {
            get { return _selectedTileBackground; }
            set
            {
                // Returns early when the value is unchanged, so re-selecting the same item neither
                // saves it nor sends analytics again.
                if (Equals(_selectedTileBackground, value)) return;
                Set(ref _selectedTileBackground, value);
                // A null selection is stored but not saved to settings and sends no event.
                if (value != null)
                {
                    _applicationSettings.SelectedTileBackgroud = (int)value.Type;
                    SendSettingAnalyticsEvent(value.Type == TileBackgroundType.Transparent ? "Settings Transparent Background" : "Settings White Background");
                }
                NotifyOfPropertyChange(() => SelectedTileBackground);

            }
        }

		/// <summary>
		/// Does nothing when RemovedItems is empty, i.e. the list had no previous selection. That
		/// skips the first selection and only real changes update the primary tile. The tile is
		/// updated here and not in the property setter.
		/// </summary>
		public void TileBackgroundChanged(SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0 || SelectedTileBackground == null) return;
			_systemComponentManager.SetPrimaryTile(SelectedTileBackground.Type);
		}

	    #region GPS настройки

		private bool _gpsIsOn;

	    /// <summary>
	    /// Read from the capability service on every call and never cached, so raising a
	    /// notification is enough to show the current system state.
	    /// </summary>
	    public bool GpsEnabled { get { return _capabilitiesService.GpsSystemCapability; } }
	    public Visibility GpsHyperlinkVisible { get { return (!GpsEnabled) ? Visibility.Visible : Visibility.Collapsed; } }

	    public bool GpsIsOn
		{
			// Combines the saved preference with the system capability: a saved true with location
			// disabled in the system reads as false, while the saved value stays true and comes
			// back once the capability returns.
			get { return _gpsIsOn && GpsEnabled; }
			set
			{
			    // Compares against the raw field, not the getter, so a change is still saved while
			    // the capability is off.
			    if (_gpsIsOn == value) return;
			    Set(ref _gpsIsOn, value);
			    _applicationSettings.GpsSetting = _gpsIsOn;
			    SendSettingAnalyticsEvent(value ? "Settings Location On" : "Settings Location Off");
			    NotifyOfPropertyChange(() => GpsIsOn);
			}
		}

		#endregion

		#region Camera настройки

		private bool _cameraIsOn;

        /// <summary>
        /// Always true when not on Windows 10; otherwise it asks the capability service.
        /// </summary>
        public bool CameraEnabled { get { return !_isWindow10 ? true : _capabilitiesService.CameraSystemCapability; } }
        public Visibility CameraHyperlinkVisible { get { return (!CameraEnabled) ? Visibility.Visible : Visibility.Collapsed; } }

        /// <summary>
        /// Same pattern as GpsIsOn: saved preference combined with CameraEnabled, and the setter
        /// saves the raw value and sends an event.
        /// </summary>
        public bool CameraIsOn
		{
			get { return _cameraIsOn && CameraEnabled; }
			set
		    {
		        if (_cameraIsOn == value) return;
                Set(ref _cameraIsOn, value);
                _applicationSettings.CameraSetting = _cameraIsOn;
                SendSettingAnalyticsEvent(value ? "Settings Camera On" : "Settings Camera Off");
                NotifyOfPropertyChange(() => CameraIsOn);
            }
        }

		#endregion

		#region Contacts настройки

		private bool _contactsIsOn;

        public bool ContactsEnabled { get { return !_isWindow10 ? true : _capabilitiesService.ContactsSystemCapability; } }
        public Visibility ContactsHyperlinkVisible { get { return (!ContactsEnabled) ? Visibility.Visible : Visibility.Collapsed; } }

        /// <summary>
        /// Same pattern as GpsIsOn, using ContactsEnabled and the contacts setting.
        /// </summary>
        public bool ContactsIsOn
		{
			get { return _contactsIsOn && ContactsEnabled; }
			set
		    {
		        if (_contactsIsOn == value) return;
		        Set(ref _contactsIsOn, value);
		        _applicationSettings.ContactsSetting = _contactsIsOn;
		        SendSettingAnalyticsEvent(value ? "Settings Address Book On" : "Settings Address Book Off");
		        NotifyOfPropertyChange(() => ContactsIsOn);
            }
        }
		#endregion

		#endregion



		/// <summary>
		/// All seven services must be registered in IoC before this view model is built.
		/// </summary>
		public SettingsViewModel()
		{
			_applicationSettings = IoC.Get<IAppSettings>();
			_systemComponentManager = IoC.Get<ISystemComponentsManager>();
			_statusMessageService = IoC.Get<IStatusMessageService>();
			_messagesManager = IoC.Get<IMessagesManager>();
			_capabilitiesService = IoC.Get<ICapabilitiesService>();
            _geoInfoService = IoC.Get<IGeoInfoService>();
			_appConfigurations = IoC.Get<IAppConfigurations>();
			_isWindow10 = PlatformHelper.IsWP10();
			TileBackgrounds = new ObservableCollection<TileBackground>
			{
				new TileBackground(TileBackgroundType.Transparent, LocalizeStrings.Get("Прозрачный")),
				new TileBackground(TileBackgroundType.White, LocalizeStrings.Get("Белый"))
			};

			// Sets the field directly so the setter's save and analytics side effects do not run
			// at startup. If the stored int matches neither type, the selection starts as null.
			_selectedTileBackground = TileBackgrounds.FirstOrDefault(t => (int)t.Type == _applicationSettings.SelectedTileBackgroud);
			// Loaded into the fields, not the properties, for the same reason: loading must not
			// write back to settings or send events.
			_gpsIsOn = _applicationSettings.GpsSetting;
			_cameraIsOn = _applicationSettings.CameraSetting;
            _contactsIsOn = _applicationSettings.ContactsSetting;
		}


        protected override void OnInitialize()
        {
            base.OnInitialize();
            // The event name depends on IsLogined, so the pre-login variant reports "Auth Settings
            // Show".
            SendSettingAnalyticsEvent(IsLogined ? "Profile My Settings Show" : "Auth Settings Show");
        }


        protected override void OnActivate()
        {
            base.OnActivate();

            // Handlers are added on each activation and removed again on deactivation.
            Windows.UI.Xaml.Application.Current.Resuming += AppResuming;
            _geoInfoService.StatusChanged += GpsStatusChanged;
        }

        protected override void OnDeactivate(bool close)
        {
            // Must remove exactly what OnActivate added; otherwise each activation would add one
            // more handler and Application.Current would keep this instance alive.
            Windows.UI.Xaml.Application.Current.Resuming -= AppResuming;
            _geoInfoService.StatusChanged -= GpsStatusChanged;
            base.OnDeactivate(close);
        }
        

		/// <summary>
		/// Runs when the app resumes, for example after the user returns from the system settings
		/// pages opened below. It waits 200 ms, then re-raises all three capability groups so the
		/// getters re-read the system state.
		/// </summary>
		private async void AppResuming(object sender, object e)
		{
			await Task.Delay(200);
			NotifyGpsPropertiesChange();
			NotifyCameraPropertiesChange();
			NotifyContactsPropertiesChange();
		}

		/// <summary>
		/// Location status changes affect only GPS, so only that group is refreshed, after the same
		/// 200 ms delay.
		/// </summary>
		private async void GpsStatusChanged(object sender, StatusChangedEventArgs e)
		{
			await Task.Delay(200);
			NotifyGpsPropertiesChange();
		}

		/// <summary>
		/// The three properties are notified together because HyperlinkVisible and IsOn are both
		/// derived from Enabled.
		/// </summary>
		private void NotifyGpsPropertiesChange()
		{
			NotifyOfPropertyChange(() => GpsEnabled);
			NotifyOfPropertyChange(() => GpsHyperlinkVisible);
			NotifyOfPropertyChange(() => GpsIsOn);
		}

		private void NotifyCameraPropertiesChange()
		{
			NotifyOfPropertyChange(() => CameraEnabled);
			NotifyOfPropertyChange(() => CameraHyperlinkVisible);
			NotifyOfPropertyChange(() => CameraIsOn);
		}

		private void NotifyContactsPropertiesChange()
		{
			NotifyOfPropertyChange(() => ContactsEnabled);
			NotifyOfPropertyChange(() => ContactsHyperlinkVisible);
			NotifyOfPropertyChange(() => ContactsIsOn);
		}

		/// <summary>
		/// Sends two events per click: "Click" before the action and "Show" after it.
		/// </summary>
		public void PrivacyPolicyClick()
		{
		    SendSettingAnalyticsEvent("Settings Policy Click");
            _messagesManager.PrivacyPolicyMessage();
            SendSettingAnalyticsEvent("Settings Policy Show");
        }

	    public void LicenseAgreementClick()
	    {
	        SendSettingAnalyticsEvent("Settings License Click");
            // RelativeOrAbsolute lets the configured link string parse even if it is not an
            // absolute URI; the "Show" event is sent without waiting for the browser task.
            _systemComponentManager.BrowserStartAsync(new Uri(_appConfigurations.LicenseAgreementLink, UriKind.RelativeOrAbsolute));
            SendSettingAnalyticsEvent("Settings License Show");
        }

        public void AnalyticAgreementClick()
        {
            SendSettingAnalyticsEvent("Settings AnalyticAgreement Click");
            _systemComponentManager.BrowserStartAsync(new Uri(_appConfigurations.AnalyticsAgreementLink, UriKind.RelativeOrAbsolute));
            SendSettingAnalyticsEvent("Settings AnalyticAgreement Show");
        }

        #region Вызов системных настроек

        /// <summary>
        /// Windows 10 opens the location privacy page; other platforms use the older location
        /// settings URI scheme.
        /// </summary>
        public async void NavigateToGpsPermission()
		{
			if (_isWindow10)
				await Launcher.LaunchUriAsync(new Uri("ms-settings:privacy-location"));
			else
				await Launcher.LaunchUriAsync(new Uri("ms-settings-location:"));
		}

		/// <summary>
		/// Camera and contacts use a single settings URI on every platform.
		/// </summary>
		public async void NavigateToCameraPermission()
		{
			await Launcher.LaunchUriAsync(new Uri("ms-settings:privacy-webcam"));
		}

        public async void NavigateToContactsPermission()
        {
            await Launcher.LaunchUriAsync(new Uri("ms-settings:privacy-contacts"));
        }
        #endregion

        protected void SendSettingAnalyticsEvent(string action)
	    {
	        // Null or empty action names are dropped without sending anything.
	        if (string.IsNullOrEmpty(action))
	        {
	            return;
	        }

            AnalyticsManager.WithParam("Auth", IsLoggedAnalyticsParam).SendEvent(action);
	    }
	}
}
