/*
 * Drives sign-in as a state machine. Registration by login can branch into card-number,
 * SMS-confirmation or captcha steps, followed by PIN login, logout and reset. AuthState holds the
 * current step, and the public entry points update it and return it so the caller can choose the
 * next screen. RegistrationLogin sends the login through AutoRegScript, while the card number, SMS
 * code and PIN go to RegisterByCard, RegConfirm and Login. The fields _registrationLogin,
 * _registrationMguid and _authToken carry data between steps, and both Init and Reset clear them.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Jaltario.Core;
using Jaltario.Common.Configuration;
using Jaltario.Personalization;
using Jaltario.Common.Models;
using System.Threading;
using Jaltario.RequestManagers.Erib;
using Jaltario.Messenger;
using Jaltario.Core.Interfaces;
using Jaltario.Common.RequestManagers;
using Jaltario.Common.Exceptions;
using Jaltario.Common.Interfaces;
using Jaltario.Common.RequestManagers.GatewayModel;
using Jaltario.Common.Utils;
using Jaltario.Common.Db;
using Jaltario.Common.RequestManagers.GatewayModel.Dictionaries;
using Jaltario.GeneralGroups;
using AuthType = Jaltario.Common.Services.AuthType;

namespace Jaltario.Common.Services
{
    public partial class AuthService : IAuthService, ICleanable
    {
        private readonly IAppInfo _appInfo;
        private readonly IPushService _pushService;
        private readonly IUserSettings _userSettings;
        private readonly IClusterManager _clusterManager;
        private readonly IProfileManager _profileManager;
        private readonly ICleaningManager _cleaningManager;
        private readonly IMessengerManager _messengerManager;
        private readonly IAppConfigurations _appConfigurations;
        private readonly ISecureUserSettings _secureUserSettings;
        private readonly IUserConfigurations _userConfigurations;
        private readonly IAuthRequestManager _authRequestManager;
        private readonly IEribRequestManager _eribRequestManager;
        private readonly IStatusMessageService _statusMessageService;
        private readonly IHintedFieldsDataSource _hintedFieldsDataSource;
        private readonly IGeneralGroupsStatisticsManager _generalGroupsStatisticsManager;

        /// <summary>
        /// Looked up through LocalizeStrings on each read. Only the server message is lowercased
        /// before Contains, so the localized text must itself be all lowercase to match.
        /// </summary>
        private string FindCardNumberMessage => LocalizeStrings.Get("укажите 4 последние цифры карты");
        
        private string _registrationLogin;
        private string _registrationMguid;
        private string _authToken;
        private string _pin;

        public AuthState AuthState { get; set; }
        public AuthType AuthType { get; set; }
        public ConfirmInfo ConfirmInfo { get; private set; }
        public string CaptchaImage { get; private set; }

        public AuthService(IAppInfo appInfo,
            IPushService pushService,
            IUserSettings userSettings,
            IClusterManager clusterManager, 
            IProfileManager profileManager,
            ICleaningManager cleaningManager,
            IMessengerManager messengerManager,
            IAppConfigurations appConfigurations,
            ISecureUserSettings secureUserSettings,
            IAuthRequestManager authRequestManager,
            IEribRequestManager eribRequestManager,
            IUserConfigurations userConfigurations,
            IStatusMessageService statusMessageService,
            IHintedFieldsDataSource hintedFieldsDataSource,
            IGeneralGroupsStatisticsManager generalGroupsStatisticsManager)
        {
            _appInfo = appInfo;
            _pushService = pushService;
            _userSettings = userSettings;
            _clusterManager = clusterManager;
            _profileManager = profileManager;
            _cleaningManager = cleaningManager;
            _messengerManager = messengerManager;
            _appConfigurations = appConfigurations;
            _secureUserSettings = secureUserSettings;
            _authRequestManager = authRequestManager;
            _eribRequestManager = eribRequestManager;
            _userConfigurations = userConfigurations;
            _statusMessageService = statusMessageService;
            _hintedFieldsDataSource = hintedFieldsDataSource;
            _generalGroupsStatisticsManager = generalGroupsStatisticsManager;
        }

        public AuthState Init()
        {
            // A non-empty MGUID in user settings starts at PIN input; a null or empty one starts
            // at login input.
            AuthState = string.IsNullOrEmpty(_userSettings.MGUID) ? AuthState.LoginInputState : AuthState.PinInputState;
            AuthType = AuthType.None;
            _registrationLogin = null;
            _registrationMguid = null;
            _authToken = null;
            ConfirmInfo = null;
            return AuthState;
        }

        public async Task<RegisterAppResponse> RegistrationLogin(string login)
        {
            // The login is kept, because a card-number step repeats the registration with it.
            _registrationLogin = login;
            var response = await AutoRegScript(login);

            // The returned state is discarded here, but the call still sets AuthState and,
            // depending on the response, the stored MGuid, ConfirmInfo or CaptchaImage.
            RegistrationSelectState(response);

            return response;
        }

        public async Task<AuthState> RegistrationLoginInput(string login, CancellationToken token = default(CancellationToken))
        {
            var result = await RegistrationLogin(login);

            // RegistrationLogin has already run this selection. Running it again on the same
            // response yields the same state, which is then returned.
            AuthState = RegistrationSelectState(result);
            return AuthState;
        }

        public async Task<AuthState> RegistrationCardNumberInput(string cardNumber, CancellationToken token = default(CancellationToken))
        {
            return await RegisterByCard(cardNumber, token);
        }

        public AuthState RegistrationSelectState(RegisterAppResponse response)
        {
            // Checked first, so a card-number prompt wins over confirm or captcha stages in the
            // same response. Status, AllMessages and each message's Text must be non-null here,
            // and Text is lowercased with the current culture.
            if (response.Status.AllMessages.FirstOrDefault(x => x.Text.ToLower().Contains(FindCardNumberMessage)) != null)
            {
                AuthState = AuthState.CardNumberInputState;
                return AuthState;
            }

            if (response.ConfirmRegistrationStage != null)
            {
                // The MGuid from the confirm stage is kept for a later step. Init and Reset clear
                // it.
                _registrationMguid = response.ConfirmRegistrationStage.MGuid;
                ConfirmInfo = response.ConfirmInfo;
                AuthState = AuthState.SmsConfirmState;
            }
            else if (response.CaptchaRegistrationStage != null)
            {
                CaptchaImage = response.CaptchaRegistrationStage.Captcha;
                AuthState = AuthState.InputCapthaState;
            }
            else
            {
                // A response with no recognized stage sends the flow back to login input.
                AuthState = AuthState.LoginInputState;
            }

            return AuthState;
        }

        public async Task<AuthState> RegistrationSmsConfirm(string smsPassword, CancellationToken token = default(CancellationToken))
        {
            return await RegConfirm(smsPassword, token);
        }

        public void RefreshCaptcha()
        {
        }

        public void SendCaptcha(string captcha)
        {
        }

        #region Auth

        public async Task<AuthState> StartAuth(string pin, CancellationToken token = default(CancellationToken))
        {
            AuthState = await Login(pin, token);

            return AuthState;
        }

        /// <summary>
        /// Copies the person from a login response into the profile manager, and the tariff plan
        /// into user settings. A null person changes nothing, and a blank first name leaves the
        /// stored user name as it was.
        /// </summary>
        private void ParseProfileInfo(LoginGuidResponse loginResponse)
        {
            if (loginResponse.Person == null)
            {
                return;
            }

            if (loginResponse.Person.Region != null)
            {
                // Overwrites the region's Description with its Name. Region.GetScannableValue then
                // works on the name.
                loginResponse.Person.Region.Description = loginResponse.Person.Region.Name;
            }
            _profileManager.Person = loginResponse.Person;
            _userSettings.TarifPlan = loginResponse.Person.TarifPlan;

            if (string.IsNullOrWhiteSpace(loginResponse.Person.FirstName))
            {
                return;
            }

            _userSettings.UserName = Utils.Helpers.FioNormalize(loginResponse.Person.FirstName);
        }

        public async void Logout()
        {
            // The ERIB cache is cleaned first. ResetApp is awaited only in the two completed
            // states, and Reset runs after it.
            _cleaningManager.CleanEribCache();
            if (AuthState == AuthState.AuthComplete || AuthState == AuthState.RegistrationComplete)
            {
                await _eribRequestManager.ResetApp();
            }

            Reset();
        }

        public async void Reset(bool isLogined = false)
        {
            try
            {
                // Each step below runs inside the try. An exception in any step is swallowed and
                // skips all later steps, including the state reset.
                _cleaningManager.CleanEribCache(CleaningState.PartialCleaning, isLogined);

                _profileManager.ClearCachedBanners();

                _appConfigurations.IsMigrated = false;

                // The chained assignment writes the request manager's current host to both the
                // user settings and the app configurations.
                _userSettings.AuthenticatedHost = _appConfigurations.AuthenticatedHost = _eribRequestManager.Host;

                _authRequestManager.SetAuthenticatedHost(_eribRequestManager.Host);

                // Uses the same start-state rule as Init.
                AuthState = string.IsNullOrEmpty(_userSettings.MGUID) ? AuthState.LoginInputState : AuthState.PinInputState;
                AuthType = AuthType.None;
                _registrationLogin = null;
                _registrationMguid = null;
                _authToken = null;
                ConfirmInfo = null;
            }
            catch (Exception ex)
            {
            }
        }

        private void SetAuthenticatedHost(string authenticatedHost)
        {
            // The auth request manager returns the host to store, and that returned value, not the
            // input, is passed on to the app configurations.
            var host = _authRequestManager.SetAuthenticatedHost(authenticatedHost);

            _appConfigurations.SetAuthenticatedHost(host);
        }

        #endregion

        public void Clean(CleaningState state)
        {
            
        }
    }
}
