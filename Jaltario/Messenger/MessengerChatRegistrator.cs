/*
 * Registers a messenger chat session in steps that share state kept in fields. GetUfsSessionAsync
 * gets and caches a UFS session id. InitializeFieldsAsync then uses that id to load themes, form
 * fields and a captcha id. IsCaptcha and RegisterEndAsync read those fields, so they need a
 * successful initialization first. RegisterEndAsync fills the required fields, sends them with the
 * stored ids and returns the new session id, or throws MessengerRegisterException when the
 * response is missing or reports an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jaltario.Common;
using Jaltario.Common.Extensions;
using Jaltario.RequestManagers.Ufs;
using Jaltario.Services;
using Windows.UI.Xaml.Media.Imaging;

namespace Jaltario.Messenger
{
    public class MessengerChatRegistrator : IMessengerChatRegistrator
    {
        /// <summary>
        /// Set by InitializeFieldsAsync and read by IsCaptcha and RegisterEndAsync.
        /// </summary>
        private List<MessengerTheme> _currentThemes;
        private List<MessengerField> _currentFields;
        private string _currentCaptchaId;
        /// <summary>
        /// Stays null until a session response carries an id.
        /// </summary>
        private string _ufsSessionId;

        private readonly IMessengerRequestManager _messengerRequestManager;
        private readonly IUfsRequestManager _ufsRequestManager;
        private readonly IProfileManager _profileManager;


        /// <summary>
        /// Only the constructor assigns this, so it stays null; GetCaptchaImage returns its bitmap
        /// directly.
        /// </summary>
        public WriteableBitmap CaptchaImage { get; }

        public MessengerChatRegistrator(IMessengerRequestManager messengerRequestManager, IProfileManager profileManager, IUfsRequestManager ufsRequestManager)
        {
            _messengerRequestManager = messengerRequestManager;
            _profileManager = profileManager;
            _ufsRequestManager = ufsRequestManager;

            CaptchaImage = null;
        }

        public async Task<bool> GetUfsSessionAsync()
        {
            // The session is requested only while no id is cached. A missing body keeps the id
            // empty, so the next call asks again.
            if (string.IsNullOrEmpty(_ufsSessionId))
            {
                var ufsSession = await _ufsRequestManager.GetUfsSession();                
                _ufsSessionId = ufsSession?.Body?.SessionId;
            }            

            return !string.IsNullOrEmpty(_ufsSessionId);
        }

        public async Task<bool> InitializeFieldsAsync()
        {
            var result = await _messengerRequestManager.InitializeFieldsAsync(_ufsSessionId);

            // A null result also lands here, because null?.ErrorCode is null and null != 0 is
            // true. On failure the earlier themes, fields and captcha id are kept.
            if (result?.ErrorCode != 0)
                return false;

            _currentThemes = result?.Themes;
            _currentFields = result?.Fields;
            _currentCaptchaId = result?.CaptchaId;

            return true;
        }



        public async Task<WriteableBitmap> GetCaptchaImage(string captchaId)
        {
            var bytes = await _messengerRequestManager.GetCaptchaAsync(captchaId);

            // A null byte array gives a null image instead of a conversion attempt.
            return bytes == null
                ? null
                : await bytes.ToWriteableBitmap();
        }

        public List<MessengerTheme> GetThemes()
        {
            return _currentThemes;
        }

        public bool IsCaptcha()
        {
            return _currentFields.Any(f => f.Type == MessageFiledType.Captcha);
        }

        public async Task<string> RegisterEndAsync(string captcha = "")
        {
            // Only required fields are filled here. The same required subset is sent in the
            // request below.
            foreach (var field in _currentFields.Where(f => f.Required))
            {
                switch (field.Type)
                {
                    case MessageFiledType.UserName:
                        // Joins FirstName and PatrName with one space. A missing person gives an
                        // empty string.
                        field.Value = _profileManager?.Person == null ? string.Empty : $"{_profileManager.Person.FirstName} {_profileManager.Person.PatrName}";
                        break;
                    case MessageFiledType.Language:
                        field.Value = "ru";
                        break;
                    case MessageFiledType.Theme:
                        // Takes the id of the first theme, or null when the list is empty.
                        field.Value = _currentThemes.FirstOrDefault()?.Id;
                        break;
                    case MessageFiledType.Phone:
                        field.Value = await _profileManager.GetPhoneNumber();
                        break;
                    case MessageFiledType.Email:
                        field.Value = "";
                        break;
                    case MessageFiledType.Captcha:
                        field.Value = captcha;
                        break;
                    case MessageFiledType.DeviceType:
                        field.Value = "RETAIL";
                        break;
                    // These types keep whatever value came from initialization.
                    case MessageFiledType.Location:
                        break;
                    case MessageFiledType.FeedbackMessage:
                        break;
                    case MessageFiledType.ServiceName:
                        break;
                    case MessageFiledType.ServiceVersion:
                        break;
                    case MessageFiledType.Rejected:
                        break;
                    case MessageFiledType.NNZ:
                        break;
                    // A field type not listed above stops registration before any request is sent.
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            // Uses the captcha id from InitializeFieldsAsync and the current local time.
            var result = await _messengerRequestManager.RegisterAsync(_currentCaptchaId, DateTimeOffset.Now, _currentFields.Where(f => f.Required), _ufsSessionId);
            // As in InitializeFieldsAsync, a null result also counts as a failure and throws.
            if (result?.ErrorCode != 0)
            {
                throw new MessengerRegisterException(result);
            }

            return result.SessionId;
        }

        public async Task<bool> HistoryRequestAsync(int page = 0)
        {
            var result = await _messengerRequestManager.GetHistoryAsync(_ufsSessionId);

            // Only success is reported. The history response itself is not stored.
            return result != null && result.ErrorCode == 0;
        }
    }

    /// <summary>
    /// Thrown by RegisterEndAsync. The message is always the same fixed text.
    /// </summary>
    public class MessengerRegisterException : Exception
    {
        public MessengerRegisterException(MessengerEmptyResponse registerResult) : base("messenger register failed")
        {
        }
    }
}
