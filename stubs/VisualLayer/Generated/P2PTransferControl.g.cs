// Generated part of Jaltario/Components/Controls/P2PTransferControl.xaml, as the XAML compiler writes it:
// InitializeComponent builds the resources, visual states and elements the .xaml declares (the work of the XAML
// loader), sets the x:Name fields and hooks up the events it names.
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media.Animation;

namespace Jaltario.Components.Controls
{
    partial class P2PTransferControl : global::Windows.UI.Xaml.Controls.UserControl
    {
        private DataTemplate SelectorTemplate;
        private VisualStateGroup CustomStates;
        private VisualStateGroup HeaderStates;
        private UserControl Root;
        private ContentControl AutoSelector;
        private TextBlock TypePhone;
        private TextBlock TypeCard;
        private TextBlock TypeAccount;
        private Image IconType;
        private Grid MagicBoxPanel;
        private TextBox MagicAutoBox;
        private TextBox MagicContactBox;
        private TextBox MagicCardBox;
        private TextBox MagicAccountBox;
        private Image CloseButton;

        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;

            Root = this;
            SelectorTemplate = new DataTemplate(() => new ContentPresenter());
            Resources["SelectorTemplate"] = SelectorTemplate;

            TypePhone = new TextBlock { Text = "Phone", Opacity = 0.6, Margin = new Thickness(0, 0, 12, 0) };
            TypeCard = new TextBlock { Text = "Card", Opacity = 0.6, Margin = new Thickness(0, 0, 12, 0) };
            TypeAccount = new TextBlock { Text = "Account", Opacity = 0.6, Margin = new Thickness(0, 0, 12, 0) };
            IconType = new Image { Width = 32, Height = 20, VerticalAlignment = VerticalAlignment.Center };
            var types = new StackPanel { Orientation = Orientation.Horizontal };
            types.Children.Add(TypePhone);
            types.Children.Add(TypeCard);
            types.Children.Add(TypeAccount);
            types.Children.Add(IconType);
            AutoSelector = new ContentControl
            {
                IsTabStop = true,
                HorizontalContentAlignment = HorizontalAlignment.Stretch,
                ContentTemplate = SelectorTemplate,
                Content = types
            };

            MagicAutoBox = new TextBox();
            MagicContactBox = new TextBox { Visibility = Visibility.Collapsed };
            MagicCardBox = new TextBox { Visibility = Visibility.Collapsed };
            MagicAccountBox = new TextBox { Visibility = Visibility.Collapsed };
            CloseButton = new Image { Width = 32, Height = 32, VerticalAlignment = VerticalAlignment.Center, Visibility = Visibility.Collapsed };
            Grid.SetColumn(CloseButton, 1);
            MagicBoxPanel = new Grid { Visibility = Visibility.Collapsed };
            Grid.SetRow(MagicBoxPanel, 1);
            foreach (var element in new FrameworkElement[] { MagicAutoBox, MagicContactBox, MagicCardBox, MagicAccountBox, CloseButton })
                MagicBoxPanel.Children.Add(element);

            var root = new Grid();
            root.Children.Add(AutoSelector);
            root.Children.Add(MagicBoxPanel);
            Content = root;

            Timeline Set(DependencyObject target, string property, object value)
            {
                Timeline animation;
                if (value is double to)
                {
                    animation = new DoubleAnimation { To = to, Duration = System.TimeSpan.Zero };
                }
                else
                {
                    var keyFrames = new ObjectAnimationUsingKeyFrames();
                    keyFrames.KeyFrames.Add(new DiscreteObjectKeyFrame { KeyTime = System.TimeSpan.Zero, Value = value });
                    animation = keyFrames;
                }
                Storyboard.SetTarget(animation, target);
                Storyboard.SetTargetProperty(animation, property);
                return animation;
            }

            void State(VisualStateGroup group, string name, params Timeline[] animations)
            {
                var state = new VisualState { Name = name, Storyboard = new Storyboard() };
                foreach (var animation in animations)
                    state.Storyboard.Children.Add(animation);
                group.States.Add(state);
            }

            CustomStates = new VisualStateGroup { Name = "CustomStates" };
            State(CustomStates, "Auto");
            State(CustomStates, "PhoneNumber", Set(MagicAutoBox, "Visibility", Visibility.Collapsed), Set(MagicContactBox, "Visibility", Visibility.Visible));
            State(CustomStates, "CardNumber", Set(MagicAutoBox, "Visibility", Visibility.Collapsed), Set(MagicCardBox, "Visibility", Visibility.Visible));
            State(CustomStates, "AccountNumber", Set(MagicAutoBox, "Visibility", Visibility.Collapsed), Set(MagicAccountBox, "Visibility", Visibility.Visible));
            HeaderStates = new VisualStateGroup { Name = "HeaderStates" };
            State(HeaderStates, "HeaderAuto");
            State(HeaderStates, "HeaderPhoneNumber", Set(TypePhone, "Opacity", 1.0));
            State(HeaderStates, "HeaderCardNumber", Set(TypeCard, "Opacity", 1.0));
            State(HeaderStates, "HeaderAccountNumber", Set(TypeAccount, "Opacity", 1.0));
            VisualStateManager.GetVisualStateGroups(root).Add(CustomStates);
            VisualStateManager.GetVisualStateGroups(root).Add(HeaderStates);

            foreach (var named in new (string, object)[]
            {
                ("Root", Root), ("SelectorTemplate", SelectorTemplate), ("AutoSelector", AutoSelector),
                ("TypePhone", TypePhone), ("TypeCard", TypeCard), ("TypeAccount", TypeAccount), ("IconType", IconType),
                ("MagicBoxPanel", MagicBoxPanel), ("MagicAutoBox", MagicAutoBox), ("MagicContactBox", MagicContactBox),
                ("MagicCardBox", MagicCardBox), ("MagicAccountBox", MagicAccountBox), ("CloseButton", CloseButton)
            })
                RegisterName(named.Item1, named.Item2);

            Unloaded += OnUnloaded;
            TypePhone.Tapped += TypePhoneTap;
            TypeCard.Tapped += TypeCardTap;
            TypeAccount.Loaded += TypeAccountLoaded;
            TypeAccount.Tapped += TypeAccountTap;
            foreach (var box in new[] { MagicAutoBox, MagicContactBox, MagicCardBox, MagicAccountBox })
                box.TextChanged += MagicBoxOnTextChanged;
            CloseButton.Tapped += CloseButtonOnClick;
        }
    }
}
