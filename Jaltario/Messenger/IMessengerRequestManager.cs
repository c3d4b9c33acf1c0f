/*
 * Asynchronous calls to the messenger service, each with its own response type. RegisterAsync
 * takes the captcha id from GetCaptchaAsync, a time, the filled fields and the session. SendAsync,
 * GetHistoryAsync and ReadAsync act on a session. The two rating calls read and set a rating, and
 * Close returns a bool for success. GetAvatarUrl is the only synchronous member and returns a URL
 * string for an operator id.
 */
namespace Jaltario.Messenger
{
    public interface IMessengerRequestManager
    {
        string GetAvatarUrl(string operatorId);

        System.Threading.Tasks.Task<AuthResponse> AuthAsync(string sesId);

        System.Threading.Tasks.Task<StandartMessagesDictionaryResponse> StandartMessagesDictionaryAsync(string langCode);

        System.Threading.Tasks.Task<InitializeFieldsResponse> InitializeFieldsAsync(string ufsSession = "");

        System.Threading.Tasks.Task<byte[]> GetCaptchaAsync(string captchaId);

        System.Threading.Tasks.Task<RegisterResponse> RegisterAsync(string captchId, System.DateTimeOffset time, System.Collections.Generic.IEnumerable<MessengerFieldBase> fs, string ufsSession);

        System.Threading.Tasks.Task<MessengerEmptyResponse> SendAsync(string session, string message);

        System.Threading.Tasks.Task<MessengerEmptyResponse> GetHistoryAsync(string sessionId);

        System.Threading.Tasks.Task<ReadResponse> ReadAsync(string session);

        System.Threading.Tasks.Task<MessengerRatingResponse> GetRatingAsync();

        System.Threading.Tasks.Task<MessengerEmptyResponse> SetRatingAsync(string sessId, bool refus, MessengerRatingPoint pnt);

        System.Threading.Tasks.Task<bool> Close(string sessionId);
    }
}
