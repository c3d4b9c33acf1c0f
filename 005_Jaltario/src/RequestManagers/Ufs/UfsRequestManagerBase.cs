using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Jaltario.Core;
using Jaltario.Fraud;
using Jaltario.RequestErrors.Ufs;
using Jaltario.Requests.Ufs;
using Jaltario.Stands.Ufs;
using Jaltario.SystemServices.Interfaces;
using Jaltario.Utils.Extensions;

namespace Jaltario.RequestManagers.Ufs
{
	public abstract partial class UfsRequestManagerBase
	{
		/// <summary>
		/// Resolved on every access, so each request and each retry goes to whichever stand the
		/// factory reports as current at that moment.
		/// </summary>
		protected IUfsStand CurrentStand { get { return _ufsStandsFactory.GetCurrentStand(); } }

		protected const string UserAgentKey = "User-Agent";
		protected const string UcsSessionIdKey = "UCS_SESSION_ID";

		private readonly IUfsStandsFactory _ufsStandsFactory;
		private readonly IUfsAuthService _ufsAuthService;
		private readonly IAppInfo _appInfo;

		protected readonly IFraudManager FraudManager;

		/// <summary>
		/// Built once on first use and then cached; later changes to the app info do not reach the
		/// header.
		/// </summary>
		protected string UserAgent { get { return _userAgent ?? (_userAgent = CreateUserAgent()); } }

		private string _userAgent;

		protected UfsRequestManagerBase(IUfsStandsFactory ufsStandsFactory, IUfsAuthService ufsAuthService, IFraudManager fraudManager, IAppInfo appInfo)
		{
			_appInfo = appInfo;
			_ufsAuthService = ufsAuthService;
			_ufsStandsFactory = ufsStandsFactory;
			FraudManager = fraudManager;
		}

		protected virtual async Task<TOut> Get<TOut>(
			string path,
			Dictionary<string, string> parameters = null,
			Dictionary<string, string> customHeaders = null)
			where TOut : class
		{
			var response = await CurrentStand.Get<TOut>(path, parameters, customHeaders);
			return response.Result;
		}

		protected virtual async Task<TOut> Post<TOut>(string path, object content = null,
			Dictionary<string, string> customHeaders = null)
			where TOut : class
		{
			var response = await CurrentStand.Post<TOut>(path, content, customHeaders);
			return response.Result;
		}

		protected virtual Task<TOut> AuthGet<TOut>(string path, Dictionary<string, string> parameters = null,
			Dictionary<string, string> customHeaders = null)
			where TOut : class
		{
			// The lambda takes the session id so that a retry resends with the renewed id instead
			// of the one captured at the first attempt.
			return SendRequest(sessionId => CurrentStand.Get<TOut>(path, parameters, UpdateHeaders(customHeaders, sessionId)));
		}

		protected virtual Task<TOut> AuthPost<TOut>(string path, object content = null, Dictionary<string, string> customHeaders = null)
			where TOut : class
		{
			return SendRequest(sessionId => CurrentStand.Post<TOut>(path, content, UpdateHeaders(customHeaders, sessionId)));
		}

		/// <summary>
		/// Makes at most 5 attempts; only the session-closed code triggers another try. Any other
		/// error code throws at once, and a null code returns the result as it is.
		/// </summary>
		private async Task<TOut> SendRequest<TOut>(Func<string, Task<UfsResponse<TOut>>> func, bool isRepeat = true)
		{
			var sessionId = await _ufsAuthService.GetSessionId();
			// The id from the first attempt is kept so the failure report always names the session
			// the request started with, even after renewals.
			var sessionIdWas = sessionId;

			for (int i = 0; i < 5; i++)
			{
				var response = await func(sessionId);

				if (response.Error != null)
				{
					if (response.Error.HttpErrorCode == "т-006") // сессия была закрыта - происходит логаут
					{
						// Reporting the closed session must come before asking for a new id, or
						// GetSessionId may return the same closed one again.
						_ufsAuthService.OnErrorUfsSession(sessionIdWas);
						sessionId = await _ufsAuthService.GetSessionId();
						// With isRepeat false, one renewal still happens but the loop exits and
						// falls through to the throw below.
						if (!isRepeat)
							break;
						continue;
					}
					if (response.Error.HttpErrorCode != null)
					{
						throw new UfsRequestException(response.Error.FullText, response.Error.Message);
					}
					// непонятная ошибка - но пусть обработает менеджер более высокого уровня
					// все что нужно - это сообщения в Message для юзера
				}
				return response.Result;
			}
			// Reached only when every attempt hit the session-closed code, or after the first one
			// when isRepeat is false.
			throw new UfsRequestException("Не удалось создать сессию");
		}

		protected virtual List<KeyValuePair<string, string>> CreateHeaders()
		{
			var headers = new List<KeyValuePair<string, string>>();

			headers.Add(new KeyValuePair<string, string>(UserAgentKey, UserAgent));

			return headers;
		}

		protected virtual string CreateUserAgent()
		{
			var sb = new StringBuilder();
			sb.AppendFormat($"MPSBOL/{_appInfo.AppVersion.ToString(3)} ({_appInfo.DeviceNameFull}-{_appInfo.SystemHardwareVersion}");
			if (_appInfo.IsEmulator)
				sb.Append(" Emulator");
			// F0 drops the fraction, giving for example 480x800.
			sb.AppendFormat($" {_appInfo.ScreenSize.Width.ToString("F0")}x{_appInfo.ScreenSize.Height.ToString("F0")}");
			sb.AppendFormat($" {_appInfo.SystemFirmwareVersion}) WindowsPhone");

			return sb.ToString();
		}
	}
}
