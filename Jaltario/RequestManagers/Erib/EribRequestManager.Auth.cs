/*
 * Builds the requests for device registration and login through CSA, the ERIB session calls, and
 * the tokens for other services. Every method turns its arguments into key–value pairs with Fields
 * and passes them on. Registration sends register, then confirm with the SMS password, then
 * createPIN, all on one path and told apart by the operation field; confirm and createPIN need the
 * mGUID. Self registration has its own path and the steps start, checkCaptcha or refreshCaptcha,
 * confirm and finish. LogOff and ResetApp take the current stand when they are called but send
 * nothing until the caller starts the task.
 */
using System;
using System.Threading.Tasks;
using Jaltario.Common.Models;
using Jaltario.Core.Services;
using Jaltario.Requests.Erib;
using Jaltario.Stands.Erib;

namespace Jaltario.RequestManagers.Erib
{
    public partial interface IEribRequestManager
    {
        Task<RegisterAppResponse> RegisterAppRequestCSA(string login, string deviceName, string deviceId, string cardNumber = null);

        Task<RegisterAppConfirmResponse> RegisterAppConfirmRequestCSA(string mGuid, string smsPassword, string deviceName);

        Task<CreatePinResponseCsaMapi> CreatePinRequestCSA(string mGuid, string pin, string deviceName, string deviceId);

        Task<LoginGuidResponse> LoginGuidCSA(string mGuid, string deviceName, string deviceId, string pin);

        Task<LoginGuidResponse> PostCSALogin(string token);

        Task<LoginGuidResponse> ShowContactsMessageRequestCsa();

        /// <summary>
        /// Самостоятельная регистрация: номер карты, затем (если потребуется) капча, SMS-пароль, логин и пароль.
        /// </summary>
        Task<SelfRegistrationResponse> SelfRegistrationStart(string cardNumber);

        Task<SelfRegistrationResponse> SelfRegistrationCheckCaptcha(string cardNumber, string captcha);

        Task<SelfRegistrationResponse> SelfRegistrationRefreshCaptcha();

        Task<SelfRegistrationResponse> SelfRegistrationConfirm(string registrationId, string smsPassword);

        Task<SelfRegistrationResponse> SelfRegistrationFinish(string registrationId, string password, string login);

        Task<LoginGuidResponse> ChooseRegion(string id);

        /// <summary>
        /// Холодная задача выхода из сессии, запускается вызывающим (Start).
        /// </summary>
        Task LogOff();

        /// <summary>
        /// Холодная задача сброса регистрации приложения, запускается вызывающим (Start).
        /// </summary>
        Task ResetApp(string mGuid, bool isLogined);

        Task<EmptyResponse> RenewSession();

        Task<GetTokenResponse> GetUFSToken();

        Task<GetTokenResponse> GetMessengerToken();
    }

    /// <summary>
    /// Регистрация и вход через CSA, сессия ЕРИБ и токены внешних сервисов.
    /// </summary>
    public partial class EribRequestManager
    {
        /// <summary>
        /// Shared by register, confirm, createPIN and unregister; only the operation field tells
        /// them apart.
        /// </summary>
        private const string CsaRegisterPath = "/CSAMAPI/registerApp.do";
        private const string CsaLoginPath = "/CSAMAPI/login.do";
        private const string PostCsaLoginPath = "/postCSALogin.do";
        private const string CsaSelfRegistrationPath = "/CSAMAPI/selfRegistration.do";

        public Task<RegisterAppResponse> RegisterAppRequestCSA(string login, string deviceName, string deviceId, string cardNumber = null)
        {
            // cardNumber defaults to null and is handed to Fields under its key whether or not the
            // caller gave it.
            return SendCsa<RegisterAppResponse>(CsaRegisterPath,
                Fields("operation", "register", "login", login, "deviceName", deviceName, "devID", deviceId, "cardNumber", cardNumber));
        }

        public Task<RegisterAppConfirmResponse> RegisterAppConfirmRequestCSA(string mGuid, string smsPassword, string deviceName)
        {
            return SendCsa<RegisterAppConfirmResponse>(CsaRegisterPath,
                Fields("operation", "confirm", "mGUID", mGuid, "smsPassword", smsPassword, "deviceName", deviceName));
        }

        public Task<CreatePinResponseCsaMapi> CreatePinRequestCSA(string mGuid, string pin, string deviceName, string deviceId)
        {
            // The PIN goes out under the field name password, the same as in LoginGuidCSA.
            return SendCsa<CreatePinResponseCsaMapi>(CsaRegisterPath,
                Fields("operation", "createPIN", "mGUID", mGuid, "password", pin, "deviceName", deviceName, "devID", deviceId));
        }

        public Task<LoginGuidResponse> LoginGuidCSA(string mGuid, string deviceName, string deviceId, string pin)
        {
            return SendCsa<LoginGuidResponse>(CsaLoginPath,
                Fields("operation", "button.login", "mGUID", mGuid, "password", pin, "deviceName", deviceName, "devID", deviceId));
        }

        public Task<LoginGuidResponse> PostCSALogin(string token)
        {
            // Uses Send rather than SendCsa, as do ShowContactsMessageRequestCsa and ChooseRegion
            // on the same path.
            return Send<LoginGuidResponse>(PostCsaLoginPath, Fields("token", token));
        }

        public Task<SelfRegistrationResponse> SelfRegistrationStart(string cardNumber)
        {
            return SendCsa<SelfRegistrationResponse>(CsaSelfRegistrationPath,
                Fields("operation", "start", "cardNumber", cardNumber));
        }

        public Task<SelfRegistrationResponse> SelfRegistrationCheckCaptcha(string cardNumber, string captcha)
        {
            return SendCsa<SelfRegistrationResponse>(CsaSelfRegistrationPath,
                Fields("operation", "checkCaptcha", "cardNumber", cardNumber, "captcha", captcha));
        }

        public Task<SelfRegistrationResponse> SelfRegistrationRefreshCaptcha()
        {
            return SendCsa<SelfRegistrationResponse>(CsaSelfRegistrationPath, Fields("operation", "refreshCaptcha"));
        }

        public Task<SelfRegistrationResponse> SelfRegistrationConfirm(string registrationId, string smsPassword)
        {
            return SendCsa<SelfRegistrationResponse>(CsaSelfRegistrationPath,
                Fields("operation", "confirm", "registrationId", registrationId, "smsPassword", smsPassword));
        }

        public Task<SelfRegistrationResponse> SelfRegistrationFinish(string registrationId, string password, string login)
        {
            // The parameters come as password then login, while the fields list login first;
            // callers must pass the password before the login.
            return SendCsa<SelfRegistrationResponse>(CsaSelfRegistrationPath,
                Fields("operation", "finish", "registrationId", registrationId, "login", login, "password", password));
        }

        public Task<LoginGuidResponse> ShowContactsMessageRequestCsa()
        {
            // Same path as PostCSALogin, told apart by the operation field; no token is sent.
            return Send<LoginGuidResponse>(PostCsaLoginPath, Fields("operation", "showContactsMessage"));
        }

        public Task<LoginGuidResponse> ChooseRegion(string id)
        {
            return Send<LoginGuidResponse>(PostCsaLoginPath, Fields("operation", "chooseRegion", "regionId", id));
        }

        /// <summary>
        /// The stand is taken now, before the caller cleans the session (which drops the stand
        /// with its authenticated address), and used when the task is started.
        /// </summary>
        public Task LogOff()
        {
            var stand = _currentStand;
            // ColdRequest receives a delegate, so the logoff runs only when the caller starts the
            // task, using the stand captured above.
            return ColdRequest(() => LogOff(stand));
        }

        public Task ResetApp(string mGuid, bool isLogined)
        {
            var stand = _currentStand;
            return ColdRequest(async () =>
            {
                // A logged-in app is logged off first, with the same stand. LogOff(stand) catches
                // its own exceptions, so a failed logoff never stops the unregister.
                if (isLogined)
                {
                    await LogOff(stand);
                }
                try
                {
                    // Unlike the logoff, the full CSA address is built here from stand.CsaUrl.
                    await stand.SendRequest<EmptyResponse>($"{stand.CsaUrl}{CsaRegisterPath}",
                        Fields("operation", "unregister", "mGUID", mGuid));
                }
                catch (Exception ex)
                {
                    // The failure is logged and not rethrown, so the reset task completes normally
                    // even when unregister fails.
                    Log.Error("exception on unregister app", ex);
                }
            });
        }

        /// <summary>
        /// Logoff failures are only logged, as in ResetApp().
        /// </summary>
        private static async Task LogOff(IEribStand stand)
        {
            try
            {
                await stand.SendRequest<EmptyResponse>("/logoff.do");
            }
            catch (Exception ex)
            {
                Log.Error("exception on logoff", ex);
            }
        }

        public Task<EmptyResponse> RenewSession()
        {
            return Send<EmptyResponse>("/private/renewSession.do");
        }

        public Task<GetTokenResponse> GetUFSToken()
        {
            return Send<GetTokenResponse>("/private/unifiedClientSession/getToken.do");
        }

        public Task<GetTokenResponse> GetMessengerToken()
        {
            // Same path as GetUFSToken; the systemName field set to messenger is the only
            // difference.
            return Send<GetTokenResponse>("/private/unifiedClientSession/getToken.do", Fields("systemName", "messenger"));
        }
    }
}
