/*
 * Shared base for request managers that talk to the current UFS stand. Get and Post pass straight
 * to the stand and unwrap the result. AuthGet and AuthPost hand SendRequest a callback that takes
 * a session id and merges it into the headers through UpdateHeaders before sending. The stand is
 * fetched from the factory on each request, while the User-Agent string is built once and reused.
 */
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
		protected IUfsStand CurrentStand { get { return _ufsStandsFactory.GetCurrentStand(); } }

		protected const string UserAgentKey = "User-Agent";
		protected const string UcsSessionIdKey = "UCS_SESSION_ID";

		private readonly IUfsStandsFactory _ufsStandsFactory;
		private readonly IUfsAuthService _ufsAuthService;
		private readonly IAppInfo _appInfo;

		protected readonly IFraudManager FraudManager;

		/// <summary>
		/// Built on first read and cached in _userAgent, so later changes to app info do not alter
		/// it.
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
			// Only Result is returned to the caller, and the response's Error is not read here.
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
			// Headers are built inside the callback, so they carry whichever session id
			// SendRequest passes in at call time.
			return SendRequest(sessionId => CurrentStand.Get<TOut>(path, parameters, UpdateHeaders(customHeaders, sessionId)));
		}

		protected virtual Task<TOut> AuthPost<TOut>(string path, object content = null, Dictionary<string, string> customHeaders = null)
			where TOut : class
		{
			return SendRequest(sessionId => CurrentStand.Post<TOut>(path, content, UpdateHeaders(customHeaders, sessionId)));
		}

		protected virtual List<KeyValuePair<string, string>> CreateHeaders()
		{
			var headers = new List<KeyValuePair<string, string>>();

			// Starts with only the User-Agent entry, and overrides can append more headers.
			headers.Add(new KeyValuePair<string, string>(UserAgentKey, UserAgent));

			return headers;
		}

		protected virtual string CreateUserAgent()
		{
			var sb = new StringBuilder();
			sb.AppendFormat($"MPSBOL/{_appInfo.AppVersion.ToString(3)} ({_appInfo.DeviceNameFull}-{_appInfo.SystemHardwareVersion}");
			if (_appInfo.IsEmulator)
				sb.Append(" Emulator");
			// F0 drops decimals, so a 480.0 by 800.0 screen becomes 480x800.
			sb.AppendFormat($" {_appInfo.ScreenSize.Width.ToString("F0")}x{_appInfo.ScreenSize.Height.ToString("F0")}");
			sb.AppendFormat($" {_appInfo.SystemFirmwareVersion}) WindowsPhone");

			return sb.ToString();
		}
	}
}
