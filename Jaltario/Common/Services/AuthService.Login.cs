/*
 * Drives app registration and login against the request manager: register by login (optionally
 * with a card number), confirm by SMS, create a PIN, or log in with the stored MGUID and a PIN.
 * Each step returns an AuthState the caller uses to pick the next screen, shows the response
 * status, and returns AuthState.None when the token was cancelled during an await. The
 * registration steps share _registrationLogin and _registrationMguid, while CreatePin and login
 * store _authToken and _pin for PostCSALogin, which exchanges the token and either asks for a
 * region or finishes through PreEnter. LogOff and ResetApp clean local state before starting their
 * server request.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Models;
using Jaltario.Common.Models.ERIB;
using Jaltario.Common.Util;
using Jaltario.Core.Interfaces;
using Jaltario.Core.Models;
using Jaltario.Common.Services.SessionProviders;

namespace Jaltario.Common.Services {
	public partial class AuthService : IAuthService, ICleanable {

		/// <summary>
		/// Sends the same registration request as Register but changes no auth fields and returns
		/// the raw response instead of a state.
		/// </summary>
		public async Task<RegisterAppResponse> AutoRegScript(string login) {
			var response = await _eribRequestManager.RegisterAppRequestCSA(login, _appInfo.DeviceNameShort, _appInfo.DeviceIdString);
			_statusMessageService.SetDataToShow(response.Status);
			return response;
		}

		public async Task<AuthState> Register(string login, CancellationToken token) {
			AuthType = AuthType.Registration;
			_registrationLogin = login;
			// Cleared so a value from an earlier attempt is not reused; RegConfirm and CreatePin
			// send whatever this field holds.
			_registrationMguid = null;

			var regAppResponse = await _eribRequestManager.RegisterAppRequestCSA(login, _appInfo.DeviceNameShort, _appInfo.DeviceIdString);
			// The request itself is not cancelled; its result is only discarded and its status is
			// never shown.
			if (token.IsCancellationRequested) {
				return AuthState.None;
			}
			_statusMessageService.SetDataToShow(regAppResponse.Status);
			return RegistrationSelectState(regAppResponse);
		}

		public async Task<AuthState> RegisterByCard(string cardNumber, CancellationToken token)
		{
			// Uses the login saved by Register, so Register must run first.
			var regAppResponse = await _eribRequestManager.RegisterAppRequestCSA(_registrationLogin, _appInfo.DeviceNameShort, _appInfo.DeviceIdString, cardNumber);
			if (token.IsCancellationRequested) {
				return AuthState.None;
			}
			_statusMessageService.SetDataToShow(regAppResponse.Status);
			return RegistrationSelectState(regAppResponse);
		}

		public async Task<AuthState> RegConfirm(string smsPassword, CancellationToken token) {
			var registerAppConfirmResponse = await _eribRequestManager.RegisterAppConfirmRequestCSA(_registrationMguid, smsPassword, _appInfo.DeviceNameShort);
			if (token.IsCancellationRequested) {
				return AuthState.None;
			}
			_statusMessageService.SetDataToShow(registerAppConfirmResponse.Status);
			// Only a success code with LoginCompleted false or null moves to PIN selection; any
			// other outcome returns the current AuthState unchanged.
			if (registerAppConfirmResponse.Status.Code == 0) {
				if (registerAppConfirmResponse.LoginCompleted != true) {
					AuthState = AuthState.PinSelectState;
					return AuthState;
				}
			}

			// An absent ConfirmInfo keeps the previously stored value.
			if (registerAppConfirmResponse.ConfirmInfo != null) {
				ConfirmInfo = registerAppConfirmResponse.ConfirmInfo;
			}
			return AuthState;
		}

				public async Task<AuthState> CreatePin(string pin, CancellationToken token = default(CancellationToken))
		{
			var createPinResponse = await _eribRequestManager.CreatePinRequestCSA(_registrationMguid, pin, _appInfo.DeviceNameShort, _appInfo.DeviceIdString);
			if (token.IsCancellationRequested) {
				return AuthState.None;
			}

			_statusMessageService.SetDataToShow(createPinResponse.Status);
			// An already completed login, or one without login data, leaves no token to exchange.
			if (createPinResponse.LoginCompleted == true || createPinResponse.LoginData == null) {
				return AuthState;
			}

			SetAuthenticatedHost(createPinResponse.LoginData.Host);
			_authToken = createPinResponse.LoginData.Token;
			// Kept until PreEnter passes it to the push service and clears it.
			_pin = pin;

			var result = await PostCSALogin(token);
			if (token.IsCancellationRequested) {
				return AuthState.None;
			}
			return result;
		}

		public async Task<AuthState> Login(string pin, CancellationToken token)
		{
			AuthType = AuthType.Auth;

			_pin = pin;
			// Logs in with the MGUID saved in user settings.
			var loginResponse = await _eribRequestManager.LoginGuidCSA(_userSettings.MGUID, _appInfo.DeviceNameShort, _appInfo.DeviceIdString, pin);
			if (token.IsCancellationRequested) {
				return AuthState.None;
			}
			_statusMessageService.SetDataToShow(loginResponse.Status);
			var result = await LoginGuidCallBackCsa(loginResponse, pin, token);
			if (token.IsCancellationRequested) {
				return AuthState.None;
			}
			return result;
		}

		/// <summary>
		/// check, is it necessary to choose region?
		/// </summary>
		private async Task<AuthState> LoginGuidCallBackCsa(LoginGuidResponse obj, string pin, CancellationToken token)
		{
			// The switch has only a default branch, so every status code goes through the same
			// checks.
			switch (obj.Status.Code)
			{
				default:
					if (obj.LoginCompleted == null || obj.LoginCompleted == true || obj.LoginData == null)
						return AuthState;
					// пользователь не завершил вход в систему,  показываем экран завершения
					SetAuthenticatedHost(obj.LoginData.Host);
					_authToken = obj.LoginData.Token;
					if (pin == null) // если неизвестен пин пользователя, то он не может завершить вход
						return AuthState;

					var result = await PostCSALogin(token);
					if (token.IsCancellationRequested) {
						return AuthState.None;
					}
					return result;
			}
		}

		/// <summary>
		/// exchanging token for session identifier
		/// </summary>
		public async Task<AuthState> PostCSALogin(CancellationToken token)
		{
			// Sends the token stored by CreatePin or LoginGuidCallBackCsa.
			var loginResponse = await _eribRequestManager.PostCSALogin(_authToken);
			if (token.IsCancellationRequested) {
				return AuthState.None;
			}
			// When a contacts message comes back, its trimmed text is shown and the follow-up
			// response replaces loginResponse for the callback.
			if (!string.IsNullOrEmpty(loginResponse.ContactsMessage)) {
				_statusMessageService.SetDataToShow(loginResponse.ContactsMessage.Trim());

				loginResponse = await _eribRequestManager.ShowContactsMessageRequestCsa();
				if (token.IsCancellationRequested) {
					return AuthState.None;
				}
			}
			var result = await PostCSALoginCallBack(loginResponse, token);
			if (token.IsCancellationRequested) {
				return AuthState.None;
			}
			return result;
		}

		private async Task<AuthState> PostCSALoginCallBack(LoginGuidResponse loginResponse, CancellationToken token)
		{
			_statusMessageService.SetDataToShow(loginResponse.Status);
			// профиль уже создан при данной регистрации
			if (loginResponse.Status.Code == 0 && loginResponse.IsAfterRegistration == true) {
				// we have registered
				_userSettings.MGUID = _registrationMguid;
			}

			// пользователь выбирает регион из регионов сгенерированных профилем
			if (loginResponse.ChooseRegionStage) {
				// A region stage takes precedence over LoginCompleted; ChooseRegion later feeds
				// the region response back into this same method.
				return AuthState.RegionState;
			}

			// платежный профиль сформирован
			if (loginResponse.LoginCompleted == true) {
				ParseProfileInfo(loginResponse);
				var state = await PreEnter(loginResponse.IsAfterRegistration == true);
				if (token.IsCancellationRequested) {
					return AuthState.None;
				}
				// Set only once PreEnter has finished and the token was not cancelled.
				_profileManager.AuthTime = DateTimeOffset.Now;
				return state;
			}
			return AuthState;
		}

		public async Task<AuthState> ChooseRegion(string id)
		{
			var postLoginResponse = await _eribRequestManager.ChooseRegion(id);
			// A default token means this path never returns AuthState.None for cancellation.
			var result = await PostCSALoginCallBack(postLoginResponse, default(CancellationToken));
			return result;
		}


		private async Task<AuthState> PreEnter(bool isAfterRegistration) {
			await _userConfigurations.LoadCache();

			//CLSC 4.18.5 GetClusterCatalog must be before GetGeneralPoints
			//CLSC 4.18.4 Получение | обновление кластерного идентификатора пользователя
			await _clusterManager.CalculateActualCluster();

			await _generalGroupsStatisticsManager.NewSession();

			// The MGUID was set just before for a new registration, so both keys come from the new
			// profile.
			_secureUserSettings.SetEncryptKey(_userSettings.MGUID);
			_hintedFieldsDataSource.SetEncryptKey(_userSettings.MGUID);

			if (_appConfigurations.Votch)
			{
				// The chat is initialised unless both the messenger and the input line are
				// enabled.
				if (!(_appConfigurations.MessengerEnable && (bool)_userConfigurations.DisplayInputLine900))
				{
					_messengerManager.InitChat(false);
				}
			}

			// The PIN is handed over once and then cleared, so a second PreEnter does not send it
			// again.
			if (!string.IsNullOrEmpty(_pin)) {
				_pushService.LaunchAuthState(_userSettings.MGUID, _pin, isAfterRegistration);
				_pin = string.Empty;
			}

			if (isAfterRegistration)
			{
				// Permissions are loaded only after a registration.
				await _userConfigurations.LoadPermissions();
				return AuthState.RegistrationComplete;
			}
			else {
				return AuthState.AuthComplete;
			}
		}
		#region LogOff
		public async Task LogOff() {
			// The task is started only after session cleanup, so local data is cleared before the
			// request runs.
			var logOff = _eribRequestManager.LogOff();
			_cleaningManager.Clean(CleaningState.Session);
			logOff.Start();

			await logOff;
		}
		#endregion

		#region Reset

		public async Task ResetApp(bool isLogined) {
			// The MGUID goes into the request before it is cleared on the next line.
			var reset = _eribRequestManager.ResetApp(_userSettings.MGUID, isLogined);

			_userSettings.MGUID = string.Empty;

			_cleaningManager.Clean(CleaningState.App);

			reset.Start();
			await reset;
		}

		#endregion
	}
}
