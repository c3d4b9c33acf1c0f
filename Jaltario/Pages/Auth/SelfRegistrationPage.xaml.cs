/*
 * Runs a multi-step self-registration flow on one page by switching visual states: card number, an
 * optional captcha, SMS code, login (or login change), password, password repeat, and finish. Each
 * button handler calls the registration request manager and shows the returned status through the
 * status message service. It then picks the next state from which parts of the response are
 * present, and carries the registration token from those responses into the confirm and finish
 * calls. GoToState handles every state change: it sends one analytics event per state and, when
 * returning to the card step, clears the inputs and stops any SMS countdown through a shared
 * generation counter. Login and password fields are checked on every change, with rule hints faded
 * in and out and the next buttons enabled only while every rule passes.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Navigation;
using Caliburn.Micro;
using Jaltario.ViewModels.Auth;
using Jaltario.Common.Utils;
using Jaltario.Components;
using Jaltario.RequestManagers.Erib;
using Jaltario.Common;
using Jaltario.Common.Interfaces;
using Jaltario.Utils;
using Windows.Storage.Streams;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.UI.Xaml.Media.Imaging;
using WinRTXamlToolkit.Controls.Extensions;
using System.Runtime.CompilerServices;
using Jaltario.Common.Models;

namespace Jaltario.Pages.Auth
{
    public partial class SelfRegistrationPage : IHandle<BackPressedMessage>
    {
        private readonly IEribRequestManager _eribRequestManager;
        private readonly IStatusMessageService _statusMessageService;
        private readonly IAdvancedNavigationService _navigationService;
        private readonly IAnalyticsManager _analyticsManager;

        /// <summary>
        /// Registration id taken from the start, captcha or finish responses and sent with the SMS
        /// confirm and finish requests; it falls back to an empty string when the response has
        /// none.
        /// </summary>
        private string _token;
        /// <summary>
        /// Generation counter for SmsLifeCycle loops: each loop keeps the value it was started with
        /// and stops once this field moves on, so incrementing it cancels any running countdown.
        /// </summary>
        private int _smsTimerThread;

        /// <summary>
        /// Last login seen by LoginTbOnTextChanged, kept so an unchanged value does not rebuild the
        /// hints.
        /// </summary>
        private string _login;
        private string _password;
        /// <summary>
        /// Last repeat password seen; besides skipping redundant hint rebuilds, its length decides
        /// how many bullets the finish screen shows.
        /// </summary>
        private string _repeatPassword;
        /// <summary>
        /// Which of the two login screens was shown last, so a finish error about a taken login
        /// returns the user to that same screen.
        /// </summary>
        private string _lastLoginState = "LoginInputState";

        /// <summary>
        /// Hint items currently shown in each hint panel, looked up by their text in
        /// AddInlineString; each collection is paired with exactly one panel.
        /// </summary>
        private ObservableCollection<UniversalHelpObject> _loginHints;
        private ObservableCollection<UniversalHelpObject> _passwordHints;
        private ObservableCollection<UniversalHelpObject> _passwordRepeatHints;

        private bool _splashPopupIsOpen;
        /// <summary>
        /// Shows or hides the splash overlay while a request is pending; Handle also reads it to
        /// swallow back presses during that time.
        /// </summary>
        public bool SplashPopupIsOpen
        {
            get
            {
                return _splashPopupIsOpen;
            }
            set
            {
                _splashPopupIsOpen = value;
                SplashPopup.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        } 


        #region life cycle

        public SelfRegistrationPage()
        {
            // The hint collections are created before the Prepare calls that fill them, and the
            // services are resolved before StartSelfRegistration, because GoToState already sends
            // analytics through _analyticsManager.
            InitializeComponent();
            _loginHints = new ObservableCollection<UniversalHelpObject>();
            _passwordHints = new ObservableCollection<UniversalHelpObject>();
            _passwordRepeatHints = new ObservableCollection<UniversalHelpObject>();
            _eribRequestManager = IoC.Get<IEribRequestManager>();
            _statusMessageService = IoC.Get<IStatusMessageService>();
            _navigationService = IoC.Get<IAdvancedNavigationService>();
            _analyticsManager = IoC.Get<IAnalyticsManager>();
            StartSelfRegistration();
            PrepareLoginHints();
            // Called for both password fields so each panel starts with its neutral default hints
            // and a disabled button.
            PreparePasswordHints();
            PreparePasswordHints(true);
            IoC.Get<IEventAggregator>().Subscribe(this);
        }

        public void Handle(BackPressedMessage message)
        {
            // A back press while a request is pending is swallowed so the flow cannot change state
            // under an awaiting handler.
            if (SplashPopupIsOpen)
            {
                message.Args.Handled = true;
                return;
            }
            

            // Panels are checked from the deepest step backwards so the most advanced visible
            // input decides where back goes; if nothing matches (card or finish step), Handled
            // stays false and normal back navigation happens.
            if (PasswordRepeatInput.Visibility == Visibility.Visible)
            {
                GoToState(PasswordInputState.Name);
                message.Args.Handled = true;
                return;
            }
            if (PasswordInput.Visibility == Visibility.Visible)
            {
                GoToState(LoginInputState.Name);
                message.Args.Handled = true;
                return;
            }
            // Login, SMS and captcha all step back to card entry, which also resets every input
            // through GoToState.
            if (LoginInput.Visibility == Visibility.Visible
                || SmsInput.Visibility == Visibility.Visible
                || CaptchaInput.Visibility == Visibility.Visible)
            {
                GoToState(CardNumberInputState.Name);
                message.Args.Handled = true;
                return;
            }
        }

        #endregion

        #region common
        private void GoToState(string state)
        {
            VisualStateManager.GoToState(this, state, true);
            switch (state)
            {
                // Returning to card entry resets every later step: inputs and captcha image are
                // cleared, and the counter increment stops any SMS countdown still running.
                case "CardNumberInputState":
                    _analyticsManager.SendEvent("Auth Registration 1 Step Show");
                    CaptchaTb.Text = "";
                    SmsPasswordTb.Text = "";
                    LoginTb.Text = "";
                    PasswordTb.Password = "";
                    PasswordRepeatTb.Password = "";
                    ImageCaptha.Source = null;
                    _smsTimerThread++;
                    if (CardNumberTb.Text.Length > 0)
                    {
                        StartSelfRegistration(true);
                    }
                    break;
                case "InputCapthaState":
                    _analyticsManager.SendEvent("Auth Registration 1.1 Step Show");
                    break;
                case "SmsConfirmState":
                    _analyticsManager.SendEvent("Auth Registration 2 Step Show");
                    break;
                case "LoginInputState":
                    _lastLoginState = "LoginInputState";
                    _analyticsManager.SendEvent("Auth Registration 3 Step Show");
                    break;
                case "LoginChangeInputState":
                    _lastLoginState = "LoginChangeInputState";
                    _analyticsManager.SendEvent("Auth Registration 3.1 Step Show");
                    break;
                case "PasswordInputState":
                    _analyticsManager.SendEvent("Auth Registration 4 Step Show");
                    break;
                case "PasswordRepeatInputState":
                    _analyticsManager.SendEvent("Auth Registration 5 Step Show");
                    break;
                case "FinishState":
                    _analyticsManager.SendEvent("Registration Success Show");
                    break;
            }
        }

        /// <summary>
        /// With the default argument it puts the page into card entry; the constructor uses it this
        /// way.
        /// </summary>
        private void StartSelfRegistration(bool fromCardState = false)
        {
            if (fromCardState == false)
            {
                GoToState(CardNumberInputState.Name);
            }
        }

        private async void BtnInputCardNumberClick(object sender, RoutedEventArgs ea)
        {

            // Luhn checksum over the digits only: digits are reversed, every second one doubled,
            // two-digit results reduced to their digit sum (c / 10 + c % 10), then everything is
            // added. For "18": reversed 8,1 gives 8 + 2 = 10, which is valid; c - 48 turns a digit
            // char into its value.
            var array = CardNumberTb.Text.Where(c => c >= '0' && c <= '9').Reverse().Select((c, i) => (c - 48) * (i % 2 == 0 ? 1 : 2)).Select(c => c / 10 + c % 10).Sum();
            if (array % 10 != 0)
            {
                CardHints.Children.Clear();
                // A fresh, throwaway collection is passed so the error hint is always added; the
                // panel was cleared just before so it does not stack.
                AddInlineString(new ObservableCollection<UniversalHelpObject>(), CardHints, LocalizeStrings.Get("номер карты неверен"), true);
                return;
            }
            SplashPopupIsOpen = true;
            var response = await _eribRequestManager.SelfRegistrationStart(CardNumberTb.Text.Replace(" ", ""));
            _statusMessageService.SetDataToShow(response.Status);
            SplashPopupIsOpen = false;

            // A captcha stage in a successful response means the server wants a captcha first;
            // otherwise it goes straight to SMS confirmation with the returned token.
            if (response.Status.Code == 0)
            {
                if (response.CaptchaRegistrationStage != null)
                {
                    GoToState(InputCapthaState.Name);
                    LoadCaptcha(response.CaptchaRegistrationStage.Captcha);
                }
                else
                {
                    _token = response.ConfirmRegistrationStage?.RegistrationId ?? "";
                    GoToState(SmsConfirmState.Name);
                    // The pre-increment starts a new countdown generation, so any older loop stops
                    // at its next tick.
                    SmsLifeCycle(response.ConfirmInfo.Smsp.LifeTime, ++_smsTimerThread);
                }
            }
        }

        private void CardTbOnTextChanged(object sender, TextChangedEventArgs e)
        {
            CardHints.Children.Clear();
        }

        #endregion

        #region captcha
        private async void BtnCaptchaCheckOnClick(object sender, RoutedEventArgs e)
        {
            SplashPopupIsOpen = true;
            // The captcha answer is upper-cased before sending, so the user's letter case does not
            // matter.
            var response = await _eribRequestManager.SelfRegistrationCheckCaptcha(CardNumberTb.Text.Replace(" ", ""), CaptchaTb.Text.ToUpper());
            _statusMessageService.SetDataToShow(response.Status);
            SplashPopupIsOpen = false;

            // A new captcha stage means the answer was rejected; the new image is shown and the
            // page stays on the captcha step.
            if (response.CaptchaRegistrationStage != null)
            {
                LoadCaptcha(response.CaptchaRegistrationStage.Captcha);
                return;
            }

            // Neither a captcha nor a confirm stage leaves no way forward, so the user gets a help
            // message and is sent back to card entry.
            if (response.ConfirmRegistrationStage == null)
            {
                _statusMessageService.SetDataToShow(LocalizeStrings.Get("Попробуйте повторить попытку позже, или обратитесь в контактный центр Сбербанка за помощью: +7 (495) 500 5550, 8 (800) 555 5550."));
                GoToState(CardNumberInputState.Name);
                return;
            }
            _token = response.ConfirmRegistrationStage?.RegistrationId ?? "";
            GoToState(SmsConfirmState.Name);
            SmsLifeCycle(response.ConfirmInfo.Smsp.LifeTime, ++_smsTimerThread);
        }

        private async void CatpchaUpdateCodeOnClick(object sender, RoutedEventArgs e)
        {
            SplashPopupIsOpen = true;
            var response = await _eribRequestManager.SelfRegistrationRefreshCaptcha();
            _statusMessageService.SetDataToShow(response.Status);
            SplashPopupIsOpen = false;

            // The image is only replaced when the refresh succeeded; otherwise the old captcha
            // stays on screen.
            if (response.Status.Code == 0)
            {
                LoadCaptcha(response.CaptchaRegistrationStage.Captcha);
            }
        }

        /// <summary>
        /// Decodes the base64 payload into bytes, writes them to an in-memory stream and binds a
        /// BitmapImage to it. The old image is cleared first so it is not shown while the new one
        /// loads.
        /// </summary>
        private async void LoadCaptcha(string base64Image)
        {
            ImageCaptha.Source = null;
            byte[] binaryData = Convert.FromBase64String(base64Image);
            using (var stream = new InMemoryRandomAccessStream())
            {
                await stream.WriteAsync(binaryData.AsBuffer());
                var image = new BitmapImage();
                // Writing leaves the stream position at the end, so it is rewound before SetSource
                // reads it.
                stream.Seek(0);
                image.SetSource(stream);
                ImageCaptha.Source = image;
            }
        }

        #endregion

        #region sms

        private async void BtnSmsCheckClick(object sender, RoutedEventArgs e)
        {
            SplashPopupIsOpen = true;
            var response = await _eribRequestManager.SelfRegistrationConfirm(_token, SmsPasswordTb.Text);
            _statusMessageService.SetDataToShow(response.Status);
            SplashPopupIsOpen = false;


            // Three outcomes: an error with no ConfirmInfo ends this attempt (countdown stopped,
            // back to card entry); any ConfirmInfo keeps the user on the SMS step with the
            // countdown running; anything else is success.
            if (response.Status.Code != 0 && response.ConfirmInfo == null)
            {
                _smsTimerThread++;
                GoToState(CardNumberInputState.Name);
                return;
            }

            if (response.ConfirmInfo != null)
            {
                return;
            }

            _smsTimerThread++;
            // A RegistrationId in the response leads to the plain login step; without it the
            // login-change step is shown instead.
            if (response.RegistrationId != null)
            {
                GoToState(LoginInputState.Name);
            }
            else
            {
                GoToState(LoginChangeInputState.Name);
            }
        }

        /// <summary>
        /// Counts down the SMS code lifetime in seconds for one generation of _smsTimerThread. The
        /// remaining time is recomputed from a fixed end time each tick, so slow ticks do not add
        /// drift: with timer 300 and a tick taking 1.2 s, the next value is (int)298.8 = 298.
        /// </summary>
        private async void SmsLifeCycle(int timer, int thread)
        {
            SmsPasswordTb.Text = "";
            DateTime now = DateTime.Now;
            DateTime endTime = now.AddSeconds(timer);
            while (timer >= 0)
            {
                TimeSpan timeLeft = endTime - DateTime.Now;
                timer = (int)timeLeft.TotalSeconds;
                SmsLifeTime.Text = string.Format(LocalizeStrings.Get("осталось {0} сек"), timer);
                await Task.Delay(1000);
                // The generation check comes after the delay, so a cancelled loop may wait up to
                // one more second before it stops.
                if (thread != _smsTimerThread)
                {
                    break;
                }
                if (timer <= 0)
                {
                    // Inside timer <= 0 this only holds for exactly 0, so a negative remainder is
                    // never written to the label.
                    if (timer >= 0)
                    {
                        SmsLifeTime.Text = string.Format(LocalizeStrings.Get("осталось {0} сек"), timer);
                    }
                    _statusMessageService.SetDataToShow("Пароль больше не актуален");
                    // Going back to card entry increments _smsTimerThread, so this loop leaves on
                    // its next check.
                    GoToState(CardNumberInputState.Name);
                }
            }
        }
        #endregion

        #region Login

        private void BtnLoginOnClick(object sender, RoutedEventArgs e)
        {
            GoToState(PasswordInputState.Name);
        }

        private void LoginTbOnTextChanged(object sender, TextChangedEventArgs e)
        {
            // TextChanged can fire without a real change; the stored value avoids rebuilding the
            // hints in that case.
            if (LoginTb.Text == _login) return;
            _login = LoginTb.Text;
            PrepareLoginHints();
        }

        #endregion

        #region Password

        private void BtnPasswordOnClick(object sender, RoutedEventArgs e)
        {
            GoToState(PasswordRepeatInputState.Name);
        }

        private void PasswordTbOnPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (PasswordTb.Password == _password)
                return;

            _password = PasswordTb.Password;
            PreparePasswordHints();
        }

        #endregion

        #region PasswordRepeat

        private async void BtnPasswordRepeatOnClick(object sender, RoutedEventArgs e)
        {
            SplashPopupIsOpen = true;
            var response = await _eribRequestManager.SelfRegistrationFinish(_token, PasswordTb.Password, LoginTb.Text);
            SplashPopupIsOpen = false;
            // This call is awaited, unlike the other status calls, so the status is shown before
            // the page reacts to the result.
            await _statusMessageService.SetDataToShowAsync(response.Status);
            // The token is refreshed from this response in case the user is sent back to retry
            // with a new registration id.
            _token = response.RegistrationId ?? response.ConfirmRegistrationStage?.RegistrationId ?? "";
            if (response.Status.Code != 0)
            {
                // All server messages are joined into one string and searched for keywords; the
                // first test routes password-repeat errors back to password entry, the second
                // routes taken-login errors back to the last login screen.
                var text =
                    string.Join("~",
                        response.Status.AllMessages.Select(x => x.Text).ToList());
                if (text.Contains("повтор") && text.Contains("парол"))
                {
                    PasswordTb.Password = "";
                    PasswordRepeatTb.Password = "";
                    GoToState(PasswordInputState.Name);
                }

                // If both tests match, this later GoToState wins, so the user ends on the login
                // screen with all fields cleared.
                if (text.Contains("идентификатор") && text.Contains("используется") ||
                    text.Contains("логин") && text.Contains("занят"))
                {
                    LoginTb.Text = "";
                    PasswordTb.Password = "";
                    PasswordRepeatTb.Password = "";
                    GoToState(_lastLoginState);
                }
                return;
            }

            if (response.Status.Code == 0)
            {
                TbFinishLogin.Text = LoginTb.Text;
                // The finish screen shows one bullet per character of the repeat password instead
                // of the password itself.
                TbFinishPassword.Text = string.Join("", _repeatPassword.Select(x => "•"));
                GoToState(FinishState.Name);
            }
        }

        private void PasswordRepeatTbOnPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (PasswordRepeatTb.Password == _repeatPassword)
                return;

            _repeatPassword = PasswordRepeatTb.Password;
            PreparePasswordHints(true);
        }
        #endregion

        #region hints
        /// <summary>
        /// Checks the login against four rules and updates the hint panel. An empty login fades out
        /// all current hints, then shows the three default neutral hints with the button disabled.
        /// Otherwise each rule reports pass or fail to AddInlineString, and the next button is
        /// enabled only when every rule passes.
        /// </summary>
        private void PrepareLoginHints()
        {
            var text = LoginTb.Text;
            bool hasErrors = false;

            if (string.IsNullOrEmpty(text))
            {
                _loginHints.Clear();
                foreach (var child in LoginHints.Children)
                {
                    Storyboard storyboard = new Storyboard();
                    storyboard.Children.Add(CreateFadeAnimation(child, 1, 0));
                    storyboard.Begin();
                    var child1 = child;
                    // Each child is removed only after its fade-out ends, so it stays in the panel
                    // for the 500 ms animation.
                    storyboard.Completed += (sender, args) =>
                    {
                        LoginHints.Children.Remove(child1);
                    };
                }
                AddInlineString(_loginHints, LoginHints, LocalizeStrings.Get("как минимум одна цифра и одна буква"));
                AddInlineString(_loginHints, LoginHints, LocalizeStrings.Get("только латинские буквы"));
                AddInlineString(_loginHints, LoginHints, LocalizeStrings.Get("длина от 8 до 30 символов"));
                LoginNextButton.IsEnabled = false;
                return;
            }
            var digletFrombethRegex = new Regex("[0-9]+");
            var onlyLetterRegex = new Regex(@"[a-zA-Z]+");
            bool error = !digletFrombethRegex.IsMatch(text) || !onlyLetterRegex.IsMatch(text);
            hasErrors = hasErrors || error;
            AddInlineString(_loginHints, LoginHints, LocalizeStrings.Get("как минимум одна цифра и одна буква"), error);

            // Allowed characters are Latin letters, digits and @ _ . -, up to 30 of them; length
            // is checked separately so it gets its own hint.
            error = !new Regex(@"^[a-zA-Z0-9@_.-]{1,30}$").IsMatch(text);
            hasErrors = hasErrors || error;
            AddInlineString(_loginHints, LoginHints, LocalizeStrings.Get("только латинские буквы"), error);

            error = !new Regex(@"^.{8,30}$").IsMatch(text);
            hasErrors = hasErrors || error;
            AddInlineString(_loginHints, LoginHints, LocalizeStrings.Get("длина от 8 до 30 символов"), error);
            
            // Matches any character repeated three times in a row, ignoring case: "Aaa12345"
            // lowers to "aaa12345" and fails. This hint is not among the defaults, so it only
            // appears once the rule fails.
            error = new Regex(@"(.)\1{2}").IsMatch(text.ToLower());
            hasErrors = hasErrors || error;
            AddInlineString(_loginHints, LoginHints, LocalizeStrings.Get("не более 2-x одинаковых символов подряд"), error);

            LoginNextButton.IsEnabled = !hasErrors;
        }
        
        /// <summary>
        /// Shared by both password fields: isRepeat picks the text, hint collection, panel and
        /// button, so each field keeps its own hints. The rules match the login ones except for the
        /// wider character set, a length of 8 to 1024, a limit of three repeats, a
        /// keyboard-sequence check, a difference from the login, and a match with the first
        /// password on the repeat field.
        /// </summary>
        private void PreparePasswordHints(bool isRepeat = false)
        {
            var text = isRepeat ? PasswordRepeatTb.Password : PasswordTb.Password;
            var hints = isRepeat ? _passwordRepeatHints : _passwordHints;
            var panel = isRepeat ? PasswordRepeatHints : PasswordHints;
            var button = isRepeat ? PasswordRepeatButton : PasswordNextButton;
            bool hasErrors = false;

            if (string.IsNullOrEmpty(text))
            {
                hints.Clear();
                foreach (var child in panel.Children)
                {
                    Storyboard storyboard = new Storyboard();
                    storyboard.Children.Add(CreateFadeAnimation(child, 1, 0));
                    storyboard.Begin();
                    var child1 = child;
                    storyboard.Completed += (sender, args) =>
                    {
                        panel.Children.Remove(child1);
                    };
                }
                AddInlineString(hints, panel, LocalizeStrings.Get("как минимум одна цифра и одна буква"));
                AddInlineString(hints, panel, LocalizeStrings.Get("только латинские буквы"));
                AddInlineString(hints, panel, LocalizeStrings.Get("длина не менее 8 символов"));
                button.IsEnabled = false;
                return;
            }
            var digletFrombethRegex = new Regex("[0-9]+");
            var onlyLetterRegex = new Regex(@"[a-zA-Z]+");
            bool error = !digletFrombethRegex.IsMatch(text) || !onlyLetterRegex.IsMatch(text);
            hasErrors = hasErrors || error;
            AddInlineString(hints, panel, LocalizeStrings.Get("как минимум одна цифра и одна буква"), error);

            error = !new Regex(@"^[a-zA-Z0-9@!#$%_(),;:+&^*.–-]+$").IsMatch(text);
            hasErrors = hasErrors || error;
            AddInlineString(hints, panel, LocalizeStrings.Get("только латинские буквы"), error);

            error = !new Regex(@"^.{8,1024}$").IsMatch(text);
            hasErrors = hasErrors || error;
            AddInlineString(hints, panel, LocalizeStrings.Get("длина не менее 8 символов"), error);

            // Four identical characters in a row fail, ignoring case; three are allowed.
            error = new Regex(@"(.)\1{3}").IsMatch(text.ToLower());
            hasErrors = hasErrors || error;
            AddInlineString(hints, panel, LocalizeStrings.Get("не более 3-x одинаковых символов подряд"), error);

            // Every 4-character window, lowercased, is looked up in each keyboard row and the
            // digit row, forwards and reversed. For "asdf1234" the window "asdf" is found in
            // "asdfghjkl" and "1234" in "1234567890", so it fails.
            if (text.Length >= 4)
            {
                string qwerty = "qwertyuiop";
                string asdfgh = "asdfghjkl";
                string zxcvbn = "zxcvbnm";
                string mmkk = "1234567890";
                string _qwerty = "poiuytrewq";
                string _asdfgh = "lkjhgfdsa";
                string _zxcvbn = "mnbvcxz";
                string _mmkk = "0987654321";

                error = false;
                for (int i = 0; i <= text.Length - 4; i++)
                {
                    var sub = text.Substring(i, 4).ToLower();
                    if (qwerty.Contains(sub))
                        error = true;
                    if (asdfgh.Contains(sub))
                        error = true;
                    if (zxcvbn.Contains(sub))
                        error = true;
                    if (mmkk.Contains(sub))
                        error = true;
                    if (_qwerty.Contains(sub))
                        error = true;
                    if (_asdfgh.Contains(sub))
                        error = true;
                    if (_zxcvbn.Contains(sub))
                        error = true;
                    if (_mmkk.Contains(sub))
                        error = true;
                }
            }
            hasErrors = hasErrors || error;
            AddInlineString(hints, panel, LocalizeStrings.Get("не более 3-х символов, расположенных рядом в одном ряду клавиатуры"), error);

            // Compared ignoring case, so "Login123" and "login123" count as equal.
            error = text.ToLower().Equals(LoginTb.Text.ToLower());
            hasErrors = hasErrors || error;
            AddInlineString(hints, panel, LocalizeStrings.Get("должен отличаться от логина"), error);

            // Only the repeat field runs this check, and it compares case-sensitively with the
            // first password.
            error = isRepeat && !text.Equals(PasswordTb.Password);
            hasErrors = hasErrors || error;
            AddInlineString(hints, panel, LocalizeStrings.Get("введенный пароль не совпадает"), error);

            button.IsEnabled = !hasErrors;
        }
        
        /// <summary>
        /// Brings one hint in line with a rule result, finding the hint by its text. An absent hint
        /// is added only for a neutral (null) or failed (true) result and fades in. A present hint
        /// turns to the error color on failure, or on a pass is dropped from the collection and
        /// faded out before removal. A passing rule with no hint shown adds nothing.
        /// </summary>
        private void AddInlineString(ObservableCollection<UniversalHelpObject> inlines, StackPanel panel,
            string text, bool? isError = null)
        {
            var inline = inlines.FirstOrDefault(x => x.Name == text);
            if (inline == null)
            {
                if (isError == null || isError == true)
                {
                    inlines.Add(new UniversalHelpObject()
                    {
                        Name = text,
                        Color = isError == null ? "#000000" : "#EE9437"
                    });
                    panel.Children.Add(new ContentControl()
                    {
                        Content = inlines.Last(),
                        ContentTemplate = HintDataTemplate,
                        HorizontalContentAlignment = HorizontalAlignment.Stretch
                    });
                    Storyboard storyboard = new Storyboard();
                    storyboard.Children.Add(CreateFadeAnimation(panel.Children.Last(), 0, 1));
                    storyboard.Begin();
                }
            }
            if (inline != null)
            {
                if (isError == true)
                {
                    inline.Color = "#EE9437";
                }
            }
            if (inline != null)
            {
                if (isError == false)
                {
                    inline.Color = "#35AB1C";
                    inlines.Remove(inline);
                    // The hint's control is found by reference to its UniversalHelpObject, which
                    // is why each one is wrapped in its own ContentControl.
                    var textBlock =
                        panel.Children.FirstOrDefault(
                            x => (x as ContentControl)?.Content == inline);
                    if (textBlock != null)
                    {
                        var storyboard = new Storyboard();
                        storyboard.Children.Add(CreateFadeAnimation(textBlock, 1, 0));
                        storyboard.Begin();
                        storyboard.Completed += (sender, args) =>
                        {
                            panel.Children.Remove(textBlock);
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Builds a 500 ms opacity animation with quadratic easing on the given element; the caller
        /// places it in a Storyboard and starts it.
        /// </summary>
        private DoubleAnimation CreateFadeAnimation(DependencyObject obj, double from, double to)
        {
            var storyboard = new DoubleAnimation();
            storyboard.EasingFunction = new QuadraticEase();
            storyboard.From = from;
            storyboard.To = to;
            storyboard.Duration = TimeSpan.FromMilliseconds(500);
            Storyboard.SetTarget(storyboard, obj);
            Storyboard.SetTargetProperty(storyboard, "Opacity");
            return storyboard;
        }

        #endregion

        #region Finish Page

        private void BtnFinishCancelOnClick(object sender, RoutedEventArgs e)
        {
            // Leaves the registration page through the navigation service.
            _navigationService.SafeGoBack(this);
        }

        private void BtnFinishNextOnClick(object sender, RoutedEventArgs e)
        {
            // Opens the next registration screen with the chosen login already filled in.
            _navigationService
                .For<RegistrationViewModel>()
                .WithParam(x => x.LoginInputText, LoginTb.Text)
                .Navigate();
            // After navigating, the last back stack entry is this page and the one before it is
            // the page that opened it; both are removed so back from the new screen skips them.
            // This needs at least two entries in the back stack.
            _navigationService.BackStack.RemoveAt(_navigationService.BackStack.Count - 1);
            _navigationService.BackStack.RemoveAt(_navigationService.BackStack.Count - 1);
        }
        #endregion
    }
}
