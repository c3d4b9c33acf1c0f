using System.Threading;
using System.Threading.Tasks;
using Jaltario.Common.Models;

namespace Jaltario.Common.Services
{
    /// <summary>
    /// The authentication and registration flow. Init and RegistrationSelectState return the next
    /// AuthState to show.
    /// </summary>
    public interface IAuthService
    {
        /// <summary>
        /// The current captcha, used while the flow is in InputCapthaState.
        /// </summary>
        string CaptchaImage { get; }

        /// <summary>
        /// Информация о подтверждении регистрации.
        /// </summary>
        ConfirmInfo ConfirmInfo { get; }

        /// <summary>
        /// Returns the state to start from.
        /// </summary>
        AuthState Init();

        /// <summary>
        /// Chooses the next state from the registration response.
        /// </summary>
        AuthState RegistrationSelectState(RegisterAppResponse response);

        void SendCaptcha(string captcha);

        /// <summary>
        /// Sends the login for registration; the state comes from RegistrationSelectState.
        /// </summary>
        Task<RegisterAppResponse> RegistrationLogin(string login);

        Task<AuthState> RegistrationSmsConfirm(string smsPassword, CancellationToken token = default(CancellationToken));

        Task<AuthState> CreatePin(string pin, CancellationToken token = default(CancellationToken));

        Task<AuthState> StartAuth(string pin, CancellationToken token = default(CancellationToken));

        Task<AuthState> ChooseRegion(string id);

        /// <summary>
        /// Requests a new captcha, which replaces CaptchaImage.
        /// </summary>
        void RefreshCaptcha();

        void Logout();

        /// <summary>
        /// Сбросить статус первого входа и правил для контактного центра.
        /// </summary>
        void Reset(bool isLogined = false);
    }
}
