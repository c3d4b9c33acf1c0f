/*
 * Drives a multi-step sign-in and registration screen: login entry, SMS confirmation with a
 * countdown, creating and confirming a five-digit code, signing in with it, choosing a region, and
 * a welcome or postcard screen shown while waiting. The PageState setter is the hub: most handlers
 * pass the AuthState returned by the auth service into it, and it sends analytics, starts the
 * region load or completes navigation on success. OnActivate sets the starting state and resets
 * code entry and postcard images. A session timer callback counts down the SMS lifetime from the
 * moment the SMS step is reached until that step is left, the time runs out or the view model
 * deactivates.
 */
using System;
using System.Collections.Generic;
using Windows.System;
using Windows.UI.Xaml;
using Jaltario.Common;
using Jaltario.Common.Configuration;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Models;
using Jaltario.Common.Services;
using Jaltario.Common.Utils;
using Jaltario.Core;
using Jaltario.Core.Interfaces;
using Jaltario.Core.Services;
using Jaltario.Pages.Auth.Controls;
using Jaltario.Utils;
using LocalizeStrings = Jaltario.Common.Utils.LocalizeStrings;

namespace Jaltario.ViewModels.Auth
{
    /// <summary>
    /// Вьюмодель регистрации
    /// </summary>
    [PreLoginMarker(true)]
    public class RegistrationViewModel : PopupLoadingViewModel
    {
        /// <summary>
        /// Fallback SMS lifetime in seconds, used when the login response carries none; it is
        /// multiplied by 1000 to get milliseconds.
        /// </summary>
        private const int DefaultSmsLifeTime = 600;
        private readonly IAppInfo _appInfo;
        private readonly IAuthService _authService;
        private readonly IImageManager _imageManager;
        private readonly IUserSettings _userSettings;
        private readonly ISessionTimer _sessionTimer;
        private readonly IProfileManager _profileManager;
        private readonly INetworkService _networkService;
        private readonly IAppConfigurations _appConfigurations;
        private readonly IStatusMessageService _statusMessageService;
        private readonly IMessageDialogService _messageDialogService;
        /// <summary>
        /// Starts at None, so the first assignment in OnActivate differs from it and always goes
        /// through the setter's switch.
        /// </summary>
        private AuthState _pageState = AuthState.None;
        /// <summary>
        /// The first code typed at FourthStep, kept so the second entry at FifthStep can be
        /// compared with it.
        /// </summary>
        private string _pinForConfirm = string.Empty;
        private string _pinString = string.Empty;
        private string _helloTitle = string.Empty;
        private string _loginInputText;
        /// <summary>
        /// Remaining SMS lifetime in milliseconds, decremented by OnTimer; _smsLifeTimeGui holds
        /// the same value in whole seconds for binding.
        /// </summary>
        private int _smsLifeTime;
        private int _smsLifeTimeGui;
        private bool _isPostcardEnabled;
        private Postcard _postcard;
        private AuthStepControlType _stepControlType;
        private List<Region> _regionsList;

        /// <summary>
        /// Текущее состояние страницы
        /// </summary>
        public AuthState PageState
        {
            get
            {
                return _pageState;
            }
            set
            {
                // Assigning the current state again is ignored, so no analytics event is sent
                // twice and regions are not reloaded.
                if (_pageState == value)
                {
                    return;
                }

                switch (value)
                {
                    case AuthState.FirstStep:
                        // Event numbers are shown steps, not enum names: SecondStep sends nothing,
                        // so ThirdStep reports as step 2, FourthStep as 3 and FifthStep as 4.
                        AnalyticsManager.SendEvent("Auth 1 Step Show");
                        Set(ref _pageState, value);
                        break;
                    case AuthState.ThirdStep:
                        AnalyticsManager.SendEvent("Auth 2 Step Show");
                        Set(ref _pageState, value);
                        break;
                    case AuthState.FourthStep:
                        AnalyticsManager.SendEvent("Auth 3 Step Show");
                        Set(ref _pageState, value);
                        break;
                    case AuthState.FifthStep:
                        AnalyticsManager.SendEvent("Auth 4 Step Show");
                        Set(ref _pageState, value);
                        break;
                    case AuthState.WelcomeScreen:
                        AnalyticsManager.SendEvent("Auth Welcome Show");
                        Set(ref _pageState, value);
                        break;
                    case AuthState.LoginSuccessesCreateState:
                    case AuthState.LoginSuccessesStartState:
                        {
                            // Only an MD5 hash of the login id goes to analytics; with no person
                            // loaded the hash of an empty string is sent.
                            string id = CryptoHelper.ComputeMD5(_profileManager.Person?.LoginId ?? string.Empty);
                            AnalyticsManager.WithParam("LoginId", id).WithParam("TestGroup", _appInfo.TestGroupType).SendEvent("Login Success");
                            // The success states are never stored. Storing Unknown means a later
                            // success assignment differs from the stored value, so the equality
                            // check above does not swallow it.
                            Set(ref _pageState, AuthState.Unknown); // reset
                            NavigationService.AuthComplete();
                        }

                        break;

                    case AuthState.DefineRegion:
                        // GetRegions is async void and is not awaited, so the state changes at
                        // once and RegionsList is filled later when the request finishes.
                        GetRegions();
                        Set(ref _pageState, value);
                        break;
                    case AuthState.WaitForStep1:
                    case AuthState.WaitForStep3:
                    case AuthState.WaitForStep4:
                    case AuthState.WaitForStep5:
                        // All four waiting states report the same event as the welcome screen.
                        AnalyticsManager.SendEvent("Auth Welcome Show");
                        Set(ref _pageState, value);
                        break;
                    default:
                        Set(ref _pageState, value);
                        break;
                }

                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// Текст поля ввода логина
        /// </summary>
        public string LoginInputText
        {
            get
            {
                return _loginInputText;
            }
            set
            {
                if (string.Equals(_loginInputText, value, StringComparison.Ordinal))
                {
                    return;
                }

                _loginInputText = value;
                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// Видимость лицуензионного соглашения.
        /// </summary>
        public Visibility LicenseAgreementVisibility
        {
            get
            {
                // Computed from configuration on each read; this property raises no change
                // notification of its own.
                if (!_appConfigurations.LicenseAgreement)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Строка, содержащая пин-код.
        /// </summary>
        public string PinString
        {
            get
            {
                return _pinString;
            }
            set
            {
                if (string.Equals(_pinString, value, StringComparison.Ordinal))
                {
                    return;
                }

                // Keeps at most five characters. For example "123456" is stored as "12345". The
                // value must not be null because its Length is read.
                if (value.Length > 5)
                {
                    Set(ref _pinString, value.Remove(5));
                }
                else
                {
                    Set(ref _pinString, value);
                }

                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// Приветствие
        /// </summary>
        public string HelloTitle
        {
            get
            {
                return _helloTitle;
            }
            set
            {
                if (string.Equals(_helloTitle, value, StringComparison.Ordinal))
                {
                    return;
                }

                Set(ref _helloTitle, value);
                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// Время жизни смс
        /// </summary>
        public int SmsLifeTime
        {
            get
            {
                // Exposes the countdown in seconds; the millisecond counter stays in _smsLifeTime.
                return _smsLifeTimeGui;
            }
            set
            {
                if (_smsLifeTimeGui == value)
                {
                    return;
                }

                _smsLifeTimeGui = value;
                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// Имя пользователя
        /// </summary>
        public string HelloPerson
        {
            get
            {
                // A non-empty custom name takes precedence over the account user name.
                if (!string.IsNullOrEmpty(_userSettings.CustomUserName))
                {
                    return _userSettings.CustomUserName;
                }

                return _userSettings.UserName;
            }
        }

        /// <summary>
        /// Признак отображения поздравительной открытки
        /// </summary>
        public bool IsPostcardEnabled
        {
            get
            {
                return _isPostcardEnabled;
            }

            set
            {
                if (_isPostcardEnabled == value)
                {
                    return;
                }

                _isPostcardEnabled = value;
                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// Поздравительная открытка
        /// </summary>
        public Postcard Postcard
        {
            get
            {
                return _postcard;
            }

            set
            {
                if (Equals(_postcard, value))
                {
                    return;
                }

                _postcard = value;
                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// Колличество степов регистрации
        /// </summary>
        public AuthStepControlType StepControlType
        {
            get
            {
                return _stepControlType;
            }

            set
            {
                if (_stepControlType == value)
                {
                    return;
                }

                _stepControlType = value;
                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// ViewModel регистрации
        /// </summary>
        /// <param name="appInfo">Сведения о приложении.</param>
        /// <param name="authService">Интерфейс авторизации.</param>
        /// <param name="imageManager">Менеджер картинок.</param>
        /// <param name="sessionTimer">Таймер сессии.</param>
        /// <param name="userSettings">Пользовательские настройки.</param>
        /// <param name="networkService">Сервис сети.</param>
        /// <param name="profileManager">Менеджер профиля.</param>
        /// <param name="appConfigurations">Конфигурация приложения.</param>
        /// <param name="statusMessageService">Сервис статусных сообщений</param>
        /// <param name="messageDialogService">Decide message dialog to display</param>
        public RegistrationViewModel(
            IAppInfo appInfo,
            IAuthService authService,
            IImageManager imageManager,
            ISessionTimer sessionTimer,
            IUserSettings userSettings,
            INetworkService networkService,
            IProfileManager profileManager,
            IAppConfigurations appConfigurations,
            IStatusMessageService statusMessageService,
            IMessageDialogService messageDialogService)
        {
            _appInfo = appInfo;
            _authService = authService;
            _imageManager = imageManager;
            _sessionTimer = sessionTimer;
            _userSettings = userSettings;
            _networkService = networkService;
            _profileManager = profileManager;
            _appConfigurations = appConfigurations;
            _statusMessageService = statusMessageService;
            _messageDialogService = messageDialogService;
        }

        protected override async void OnActivate()
        {
            // Calls the base activation first, so the base class is set up before the state and
            // postcard are initialised.
            Action showBaseActivate = base.OnActivate;
            showBaseActivate();

            // The auth service decides the starting step, and that state goes through the setter's
            // side effects.
            PageState = _authService.Init();
            // Each activation starts with the three-step indicator; StartRegistration switches it
            // to four steps when SecondStep is reached.
            StepControlType = AuthStepControlType.With3Steps;
            _pinForConfirm = string.Empty;
            // Clears any code left from an earlier visit, along with the pending confirmation
            // value above.
            PinString = string.Empty;
            IsPostcardEnabled = _userSettings.IsPostcardEnabled;
            var cartInfo = new Postcard(null, null);
            var postcard = cartInfo;
            // Both images are requested by key with a null first argument, one after the other;
            // the Postcard property is assigned only after both awaits.
            var coverPath = await _imageManager.Get((string)null, ImageUrlHelper.GetPostcardImageKey(PostcardType.PostcardCover));
            postcard.CoverPath = coverPath;
            var backOfPostcard = cartInfo;
            var backPath = await _imageManager.Get((string)null, ImageUrlHelper.GetPostcardImageKey(PostcardType.PostcardBack));
            backOfPostcard.BackPath = backPath;
            Postcard = cartInfo;
            // The connection check runs after the image loads, so the warning appears only once
            // activation has finished.
            if (!_networkService.IsConnected)
            {
                _statusMessageService.SetDataToShow(LocalizeStrings.Get("Внимание! Для работы приложения «Сбербанк Онлайн» необходимо наличие соединения с Интернет."));
            }
        }

        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);
            // Removing the callback stops the countdown from changing state after the screen is
            // left.
            _sessionTimer.RemoveTimer(OnTimer);
        }

        private void OnTimer(int ms)
        {
            // The ms argument comes from the session timer. For example, with a 600-second
            // lifetime the counter starts at 600000 and after 600 one-second ticks reaches 0.
            _smsLifeTime -= ms;
            SmsLifeTime = _smsLifeTime / 1000;
            if (_smsLifeTime <= 0)
            {
                // On expiry the callback removes itself and returns the user to login entry, so a
                // new SMS has to be requested.
                _sessionTimer.RemoveTimer(OnTimer);
                PageState = AuthState.FirstStep;
            }
        }

        /// <summary>
        /// Клик по кнопки далее F1-F2
        /// </summary>
        public async void StartRegistration(string login)
        {
            // Throws if login is null. Trimmed logins shorter than three characters are ignored
            // with no message.
            login = login.Trim();
            if (login.Length < 3)
            {
                return;
            }

            // The helper may change login through ref and returns a message only when forbidden
            // symbols were found. The possibly changed login is then written back to the input
            // box.
            var unavailableSymbols = Helpers.CheckUnavailableSymbols(ref login, LocalizeStrings.Get("Логин или идентификатор"));
            if (unavailableSymbols != null)
            {
                _statusMessageService.SetDataToShow(unavailableSymbols);
                LoginInputText = login;
                return;
            }

            var result = await AddTask(_authService.RegistrationLogin(login));
            // A canceled request or a null model leaves the state unchanged.
            if (result.IsCanceled)
            {
                return;
            }

            var authModel = result.Result;
            if (authModel == null)
            {
                return;
            }

            // The auth service picks the next step from the response; only ThirdStep (SMS) and
            // SecondStep need extra setup here.
            PageState = _authService.RegistrationSelectState(authModel);
            if (PageState == AuthState.ThirdStep)
            {
                // The lifetime is taken in seconds from the response, or 600 if any link of that
                // chain is null. It is stored in seconds for the UI and then converted to
                // milliseconds for OnTimer.
                SmsLifeTime = authModel.ConfirmInfo?.Smsp?.LifeTime ?? DefaultSmsLifeTime;
                _smsLifeTime = SmsLifeTime * 1000;
                // Ticks every 1000 ms until OnTimer, RegistrationSmsConfirm or OnDeactivate
                // removes it.
                _sessionTimer.AddPeriodicTimer(1000, OnTimer);
            }
            else if (PageState == AuthState.SecondStep)
            {
                StepControlType = AuthStepControlType.With4Steps;
            }
        }

        /// <summary>
        /// Нажатие на кнопку enter на экранной клавиатуре для логина
        /// </summary>
        /// <param name="key">Нажатая клавиша</param>
        /// <param name="login">Логин</param>
        public void LoginTbKeyUp(VirtualKey key, string login)
        {
            // Every key other than Enter is ignored.
            if (key == VirtualKey.Enter)
            {
                StartRegistration(login);
            }
        }

        public void CardNumberInputClick(string CardNumber)
        {
        }

        /// <summary>
        /// Регистрация подтверждение по смс
        /// </summary>
        /// <param name="smsPassword">смс</param>
        public async void RegistrationSmsConfirm(string smsPassword)
        {
            var response = await AddTask(_authService.RegistrationSmsConfirm(smsPassword));

            if (response.IsCanceled)
            {
                return;
            }

            // The service returns the next state. If it is still ThirdStep, for example after a
            // wrong code, the countdown keeps running so the user can retry.
            PageState = response.Result;
            if (PageState != AuthState.ThirdStep)
            {
                _sessionTimer.RemoveTimer(OnTimer);
            }
        }

        /// <summary>
        /// Клик по кнопке цифровой клавиатуры.
        /// </summary>
        /// <param name="number">Значение цифры.</param>
        public async void PinKeyboardClick(string number)
        {
            // The setter cuts the string to five characters, so presses after the fifth digit
            // change nothing.
            PinString = PinString + number;

            // Code rules apply only while a new code is being created. A rule break clears
            // PinString, so the length check below then fails and nothing moves on.
            if (PageState == AuthState.FourthStep)
            {
                ValidedPin(PinString);
            }

            if (PinString.Length >= 5)
            {
                if (PageState == AuthState.FourthStep)
                {
                    // The first entry is saved and the keypad cleared for a second entry at
                    // FifthStep.
                    _pinForConfirm = PinString;
                    PinString = string.Empty;
                    PageState = AuthState.FifthStep;
                }
                else if (PageState == AuthState.FifthStep)
                {
                    if (PinString.Equals(_pinForConfirm))
                    {
                        // Switches to the postcard wait or the welcome screen before the service
                        // call, so PageState is no longer FifthStep while it runs.
                        ShowPostcardOrAnimation();

                        var pageState = await _authService.CreatePin(PinString);

                        PinString = string.Empty;
                        _pinForConfirm = string.Empty;
                        // The comparison is against the state set by ShowPostcardOrAnimation, or
                        // by RotatePostcard if it changed meanwhile. If the service returns that
                        // same state, code creation restarts at FourthStep instead of staying on a
                        // waiting screen.
                        if (pageState == PageState)
                        {
                            pageState = AuthState.FourthStep; // revert back
                        }

                        PageState = pageState;
                    }
                    else
                    {
                        // On a mismatch both entries are dropped and the user starts again from
                        // FourthStep.
                        _statusMessageService.SetDataToShow(LocalizeStrings.Get("Введенный код не совпадает. Попробуйте еще раз"));
                        PinString = string.Empty;
                        _pinForConfirm = string.Empty;
                        PageState = AuthState.FourthStep;
                    }
                }
                else if (PageState == AuthState.SixthStep)
                {
                    // SixthStep signs in with an existing code: the waiting screen is shown, then
                    // the state returned by StartAuth is applied. The code rules above are not
                    // checked here.
                    ShowPostcardOrAnimation();
                    var pageState = await _authService.StartAuth(PinString);
                    PageState = pageState;
                    PinString = string.Empty;
                }
            }
        }

        /// <summary>
        /// Клик по кнопке удаления в цифровой клавиатуре.
        /// </summary>
        public void PinKeyboardBackspaceClick()
        {
            // Does nothing on an empty code.
            if (PinString.Length > 0)
            {
                PinString = PinString.Remove(PinString.Length - 1);
            }
        }

        private void ValidedPin(string pinString)
        {
            // Counts how many times in a row a digit equals the next one. A count of 2 means three
            // equal digits in a row. For example "11123" reaches 2 at i = 1, shows the message and
            // clears the code.
            int tmp = 0;
            for (int i = 0; i < pinString.Length - 1; i++)
            {
                if (pinString[i] == pinString[i + 1])
                {
                    tmp++;
                }
                else
                {
                    tmp = 0;
                }

                // The check runs inside the loop, so a longer run such as "11112" passes 2 and
                // shows the message once.
                if (tmp == 2)
                {
                    _statusMessageService.SetDataToShow(LocalizeStrings.Get("Код не может содержать подряд более трех одинаковых цифр"));
                    PinString = string.Empty;
                }
            }

            // The sequence test needs all five digits. The step between the first two digits must
            // be 1 or -1, and every pair after them must repeat that step.
            if (pinString.Length == 5)
            {
                // For example "12345" gives delta -1 and "54321" gives delta 1; both are rejected.
                // "12346" fails at the last pair and is accepted.
                var delta = pinString[0] - pinString[1];
                if (Math.Abs(delta) == 1)
                {
                    var isSequenced = true;
                    for (var i = 1; i < pinString.Length && isSequenced; ++i)
                    {
                        isSequenced = pinString[i - 1] - pinString[i] == delta;
                    }

                    if (isSequenced)
                    {
                        _statusMessageService.SetDataToShow(LocalizeStrings.Get("Код не может быть последовательным"));
                        PinString = string.Empty;
                    }
                }
            }
        }

        private void ShowPostcardOrAnimation()
        {
            // With the postcard setting on, the postcard wait state is used and no greeting is
            // built.
            if (_userSettings.IsPostcardEnabled)
            {
                PageState = AuthState.WaitForStep3;
            }
            else
            {
                // Local hour buckets: 0 to 3 is night, 4 to 10 morning, 11 to 17 day, 18 to 23
                // evening. For example 10:30 gives hour 10, a morning greeting.
                var time = DateTime.Now.Hour;
                if (time < 4)
                {
                    HelloTitle = LocalizeStrings.Get("Доброй ночи");
                }
                else if (time >= 4 && time < 11)
                {
                    HelloTitle = LocalizeStrings.Get("Доброе утро");
                }
                else if (time >= 11 && time < 18)
                {
                    HelloTitle = LocalizeStrings.Get("Добрый день");
                }
                else if (time >= 18)
                {
                    HelloTitle = LocalizeStrings.Get("Добрый вечер");
                }
                else
                {
                    HelloTitle = LocalizeStrings.Get("Здравствуйте");
                }

                // A comma is appended when a user name is available and an exclamation mark
                // otherwise.
                if (!string.IsNullOrEmpty(HelloPerson))
                {
                    HelloTitle += ",";
                }
                else
                {
                    HelloTitle += "!";
                }

                // The welcome screen sends its own analytics event through the PageState setter.
                PageState = AuthState.WelcomeScreen;
            }
        }

        public void BtnStartSelfRegistrationClick()
        {
            AnalyticsManager.SendEvent("Auth Forgot Click");
            NavigationService.NavigateToViewModel<SelfRegistrationViewModel>();
        }

        public void BtnLicenseAgreementClick()
        {
            // The configured link is accepted as relative or absolute; a null link makes the Uri
            // constructor throw.
            SystemComponentsManager.BrowserStartAsync(new Uri(_appConfigurations.LicenseAgreementLink, UriKind.RelativeOrAbsolute));
        }

        public void BtnRefreshCaptchaClick()
        {
        }

        public void BtnEnterCaptchaClick()
        {
        }

        public async void ForgotPasswordButtonOnClick()
        {
            var dialog = await _messageDialogService.ShowDialog(LocalizeStrings.Get("Чтобы восстановить 5-значный код, введите ваш логин и потом придумайте новый код"), LocalizeStrings.Get("ок"), LocalizeStrings.Get("отмена"));
            // Confirming restarts from login entry so a new code can be created, starting from an
            // empty code (digits typed before the dialog are dropped).
            if (dialog == DialogResult.Yes)
            {
                PinString = string.Empty;
                PageState = AuthState.FirstStep;
            }
        }

        public void RotatePostcard()
        {
            // Turning needs both sides loaded; Postcard itself must already be set by OnActivate,
            // since its paths are read here.
            if (string.IsNullOrEmpty(Postcard.BackPath) || string.IsNullOrEmpty(Postcard.CoverPath))
            {
                return;
            }

            // Switches between the two postcard sides. From WaitForStep3, the first wait state, it
            // moves to WaitForStep4; after that each call toggles between WaitForStep4 and
            // WaitForStep5.
            if (PageState == AuthState.WaitForStep5 || PageState == AuthState.WaitForStep3)
            {
                PageState = AuthState.WaitForStep4;
            }
            else if (PageState == AuthState.WaitForStep4 || PageState == AuthState.WaitForStep3)
            {
                PageState = AuthState.WaitForStep5;
            }
        }

        /// <summary>
        /// Доступные регионы.
        /// </summary>
        public List<Region> RegionsList
        {
            get
            {
                return _regionsList;
            }

            set
            {
                if (Equals(_regionsList, value))
                {
                    return;
                }

                _regionsList = value;
                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// Get supported regions.
        /// </summary>
        private async void GetRegions()
        {
            // Started from the PageState setter when DefineRegion is entered. A canceled request
            // leaves RegionsList unchanged.
            var result = await AddTask(_profileManager.GetRegions());
            if (result.IsCanceled)
            {
                return;
            }

            RegionsList = result.Result;
        }

        /// <summary>
        /// Region selection changed.
        /// </summary>
        /// <param name="selectedRegion">Selected region.</param>
        public async void RegListSelectionChanged(Region selectedRegion)
        {
            // Reads selectedRegion.Id, so a null selection throws. The service returns the next
            // state, which goes through the PageState setter.
            var response = await AddTask(_authService.ChooseRegion(selectedRegion.Id));
            if (response.IsCanceled)
            {
                return;
            }

            PageState = response.Result;
        }
    }
}
