// Generated part of Jaltario/Pages/Auth/SelfRegistrationPage.xaml, as the XAML compiler writes it:
// InitializeComponent builds the resources, visual states and elements the .xaml declares (the work of the XAML
// loader), sets the x:Name fields and hooks up the events it names.
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Documents;
using Windows.UI.Xaml.Media.Animation;
using Jaltario.Components.Controls;

namespace Jaltario.Pages.Auth
{
    partial class SelfRegistrationPage : global::Windows.UI.Xaml.Controls.Page
    {
        private DataTemplate HintDataTemplate;
        private VisualStateGroup AuthStates;
        private VisualState Normal;
        private VisualState CardNumberInputState;
        private VisualState InputCapthaState;
        private VisualState SmsConfirmState;
        private VisualState LoginInputState;
        private VisualState LoginChangeInputState;
        private VisualState PasswordInputState;
        private VisualState PasswordRepeatInputState;
        private VisualState FinishState;
        private TextBlock Title;
        private Grid CardNumberInput;
        private TextBoxAdvanced CardNumberTb;
        private StackPanel CardHints;
        private Grid CaptchaInput;
        private Image ImageCaptha;
        private TextBoxAdvanced CaptchaTb;
        private Grid SmsInput;
        private TextBoxAdvanced SmsPasswordTb;
        private TextBlock SmsTimeInfo;
        private Run SmsLifeTime;
        private Grid LoginInput;
        private TextBoxAdvanced LoginTb;
        private StackPanel LoginHints;
        private Button LoginNextButton;
        private Grid PasswordInput;
        private PasswordBox PasswordTb;
        private StackPanel PasswordHints;
        private Button PasswordNextButton;
        private Grid PasswordRepeatInput;
        private PasswordBox PasswordRepeatTb;
        private StackPanel PasswordRepeatHints;
        private Button PasswordRepeatButton;
        private Grid FinishPanel;
        private TextBlock TbFinishLogin;
        private TextBlock TbFinishPassword;
        private Button NextButton;
        private Grid SplashPopup;

        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;

            HintDataTemplate = new DataTemplate(() => new TextBlock
            {
                TextWrapping = TextWrapping.Wrap,
                FontSize = 16,
                Margin = new Thickness(0, 2, 0, 2)
            });
            Resources["HintDataTemplate"] = HintDataTemplate;

            Grid Panel(params UIElement[] children)
            {
                var stack = new StackPanel();
                foreach (var child in children)
                    stack.Children.Add(child);
                var grid = new Grid { Visibility = Visibility.Collapsed };
                grid.Children.Add(stack);
                return grid;
            }

            Button NewButton(string content, RoutedEventHandler click)
            {
                var button = new Button { Content = content, HorizontalAlignment = HorizontalAlignment.Stretch };
                button.Click += click;
                return button;
            }

            Title = new TextBlock { Margin = new Thickness(19, 12, 19, 12), Text = "Регистрация" };

            CardNumberTb = new TextBoxAdvanced();
            CardHints = new StackPanel();
            CardNumberInput = Panel(
                new TextBlock { Text = "Номер карты" },
                CardNumberTb,
                CardHints,
                NewButton("Далее", BtnInputCardNumberClick));

            ImageCaptha = new Image { Height = 60, HorizontalAlignment = HorizontalAlignment.Left };
            CaptchaTb = new TextBoxAdvanced();
            CaptchaInput = Panel(
                ImageCaptha,
                NewButton("Обновить код", CatpchaUpdateCodeOnClick),
                CaptchaTb,
                NewButton("Далее", BtnCaptchaCheckOnClick));

            SmsPasswordTb = new TextBoxAdvanced();
            SmsLifeTime = new Run();
            SmsTimeInfo = new TextBlock();
            SmsTimeInfo.Inlines.Add(SmsLifeTime);
            SmsInput = Panel(
                SmsPasswordTb,
                SmsTimeInfo,
                NewButton("Подтвердить", BtnSmsCheckClick));

            LoginTb = new TextBoxAdvanced();
            LoginHints = new StackPanel();
            LoginNextButton = NewButton("Далее", BtnLoginOnClick);
            LoginNextButton.IsEnabled = false;
            LoginInput = Panel(
                new TextBlock { Text = "Логин" },
                LoginTb,
                LoginHints,
                LoginNextButton);

            PasswordTb = new PasswordBox();
            PasswordHints = new StackPanel();
            PasswordNextButton = NewButton("Далее", BtnPasswordOnClick);
            PasswordNextButton.IsEnabled = false;
            PasswordInput = Panel(
                new TextBlock { Text = "Пароль" },
                PasswordTb,
                PasswordHints,
                PasswordNextButton);

            PasswordRepeatTb = new PasswordBox();
            PasswordRepeatHints = new StackPanel();
            PasswordRepeatButton = NewButton("Готово", BtnPasswordRepeatOnClick);
            PasswordRepeatButton.IsEnabled = false;
            PasswordRepeatInput = Panel(
                new TextBlock { Text = "Повторите пароль" },
                PasswordRepeatTb,
                PasswordRepeatHints,
                PasswordRepeatButton);

            TbFinishLogin = new TextBlock();
            TbFinishPassword = new TextBlock();
            var cancelButton = NewButton("Отмена", BtnFinishCancelOnClick);
            NextButton = NewButton("Далее", BtnFinishNextOnClick);
            Grid.SetColumn(NextButton, 1);
            var finishButtons = new Grid();
            finishButtons.Children.Add(cancelButton);
            finishButtons.Children.Add(NextButton);
            FinishPanel = Panel(
                new TextBlock { Text = "Логин" },
                TbFinishLogin,
                new TextBlock { Text = "Пароль" },
                TbFinishPassword,
                finishButtons);

            var steps = new Grid { Margin = new Thickness(19, 0, 19, 0) };
            Grid.SetRow(steps, 1);
            foreach (var panel in new[] { CardNumberInput, CaptchaInput, SmsInput, LoginInput, PasswordInput, PasswordRepeatInput, FinishPanel })
                steps.Children.Add(panel);

            SplashPopup = new Grid { Visibility = Visibility.Collapsed };
            SplashPopup.Children.Add(new ProgressRing
            {
                IsActive = true,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            });

            var root = new Grid();
            root.Children.Add(Title);
            root.Children.Add(steps);
            root.Children.Add(SplashPopup);
            Content = root;

            // <VisualStateManager.VisualStateGroups>: each state shows its panel.
            VisualState State(string name, UIElement shown)
            {
                var state = new VisualState { Name = name };
                if (shown != null)
                {
                    var animation = new ObjectAnimationUsingKeyFrames();
                    animation.KeyFrames.Add(new DiscreteObjectKeyFrame { KeyTime = System.TimeSpan.Zero, Value = Visibility.Visible });
                    Storyboard.SetTarget(animation, shown);
                    Storyboard.SetTargetProperty(animation, "Visibility");
                    state.Storyboard = new Storyboard();
                    state.Storyboard.Children.Add(animation);
                }
                AuthStates.States.Add(state);
                RegisterName(name, state);
                return state;
            }

            AuthStates = new VisualStateGroup { Name = "AuthStates" };
            Normal = State("Normal", null);
            CardNumberInputState = State("CardNumberInputState", CardNumberInput);
            InputCapthaState = State("InputCapthaState", CaptchaInput);
            SmsConfirmState = State("SmsConfirmState", SmsInput);
            LoginInputState = State("LoginInputState", LoginInput);
            LoginChangeInputState = State("LoginChangeInputState", LoginInput);
            PasswordInputState = State("PasswordInputState", PasswordInput);
            PasswordRepeatInputState = State("PasswordRepeatInputState", PasswordRepeatInput);
            FinishState = State("FinishState", FinishPanel);
            VisualStateManager.GetVisualStateGroups(root).Add(AuthStates);

            RegisterName("HintDataTemplate", HintDataTemplate);
            RegisterName("Title", Title);
            RegisterName("CardNumberInput", CardNumberInput);
            RegisterName("CardNumberTb", CardNumberTb);
            RegisterName("CardHints", CardHints);
            RegisterName("CaptchaInput", CaptchaInput);
            RegisterName("ImageCaptha", ImageCaptha);
            RegisterName("CaptchaTb", CaptchaTb);
            RegisterName("SmsInput", SmsInput);
            RegisterName("SmsPasswordTb", SmsPasswordTb);
            RegisterName("SmsTimeInfo", SmsTimeInfo);
            RegisterName("SmsLifeTime", SmsLifeTime);
            RegisterName("LoginInput", LoginInput);
            RegisterName("LoginTb", LoginTb);
            RegisterName("LoginHints", LoginHints);
            RegisterName("LoginNextButton", LoginNextButton);
            RegisterName("PasswordInput", PasswordInput);
            RegisterName("PasswordTb", PasswordTb);
            RegisterName("PasswordHints", PasswordHints);
            RegisterName("PasswordNextButton", PasswordNextButton);
            RegisterName("PasswordRepeatInput", PasswordRepeatInput);
            RegisterName("PasswordRepeatTb", PasswordRepeatTb);
            RegisterName("PasswordRepeatHints", PasswordRepeatHints);
            RegisterName("PasswordRepeatButton", PasswordRepeatButton);
            RegisterName("FinishPanel", FinishPanel);
            RegisterName("TbFinishLogin", TbFinishLogin);
            RegisterName("TbFinishPassword", TbFinishPassword);
            RegisterName("NextButton", NextButton);
            RegisterName("SplashPopup", SplashPopup);

            CardNumberTb.TextChanged += CardTbOnTextChanged;
            LoginTb.TextChanged += LoginTbOnTextChanged;
            PasswordTb.PasswordChanged += PasswordTbOnPasswordChanged;
            PasswordRepeatTb.PasswordChanged += PasswordRepeatTbOnPasswordChanged;
        }
    }
}
