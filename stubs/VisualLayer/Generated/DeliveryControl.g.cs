// Generated part of Jaltario/Pages/Products/DeliveryControl.xaml, as the XAML compiler writes it:
// InitializeComponent builds the visual states and elements the .xaml declares (the work of the XAML loader), sets
// the x:Name fields and hooks up the events it names.
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Documents;
using Windows.UI.Xaml.Media.Animation;

namespace Jaltario.Pages.Products
{
    partial class DeliveryControl : global::Windows.UI.Xaml.Controls.UserControl
    {
        private VisualStateGroup States;
        private Grid TimeLine;
        private DeliveryStepItem Step1;
        private DeliveryStepItem Step2;
        private DeliveryStepItem Step3;
        private StackPanel InfoPanel;
        private HyperlinkButton InfoButton;
        private Run ReadyDate;
        private Run OfficeText;
        private Run OfficeAddress;
        private ContentPresenter MapImage;
        private TextBlock Recomendations;
        private Grid WarningPanel;
        private DeliveryStepItem WarningStep;
        private TextBlock WarningRecomendations;
        private Button CallButton;

        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;

            Step1 = new DeliveryStepItem { Number = "1", Title = "Карта изготавливается", Opacity = 0.5 };
            Step2 = new DeliveryStepItem { Number = "2", Title = "Карта доставляется в отделение", Opacity = 0.5 };
            Step3 = new DeliveryStepItem { Number = "3", Title = "Карта готова к выдаче", Opacity = 0.5 };
            Grid.SetRow(Step2, 1);
            Grid.SetRow(Step3, 2);
            ReadyDate = new Run();
            OfficeText = new Run();
            OfficeAddress = new Run();
            var infoText = new TextBlock { TextWrapping = TextWrapping.Wrap };
            infoText.Inlines.Add(ReadyDate);
            infoText.Inlines.Add(OfficeText);
            infoText.Inlines.Add(OfficeAddress);
            InfoButton = new HyperlinkButton { Visibility = Visibility.Collapsed, HorizontalAlignment = HorizontalAlignment.Left, Content = infoText };
            MapImage = new ContentPresenter { Visibility = Visibility.Collapsed };
            Recomendations = new TextBlock { TextWrapping = TextWrapping.Wrap };
            InfoPanel = new StackPanel();
            Grid.SetRow(InfoPanel, 3);
            InfoPanel.Children.Add(InfoButton);
            InfoPanel.Children.Add(MapImage);
            InfoPanel.Children.Add(Recomendations);
            TimeLine = new Grid { Visibility = Visibility.Collapsed };
            TimeLine.Children.Add(Step1);
            TimeLine.Children.Add(Step2);
            TimeLine.Children.Add(Step3);
            TimeLine.Children.Add(InfoPanel);

            WarningStep = new DeliveryStepItem { Number = "!" };
            WarningRecomendations = new TextBlock { TextWrapping = TextWrapping.Wrap, Visibility = Visibility.Collapsed };
            Grid.SetRow(WarningRecomendations, 1);
            CallButton = new Button { Content = "Позвонить в банк", Visibility = Visibility.Collapsed };
            Grid.SetRow(CallButton, 2);
            WarningPanel = new Grid { Visibility = Visibility.Collapsed };
            WarningPanel.Children.Add(WarningStep);
            WarningPanel.Children.Add(WarningRecomendations);
            WarningPanel.Children.Add(CallButton);

            var root = new Grid();
            root.Children.Add(TimeLine);
            root.Children.Add(WarningPanel);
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

            VisualState State(string name, params Timeline[] animations)
            {
                var state = new VisualState { Name = name, Storyboard = new Storyboard() };
                foreach (var animation in animations)
                    state.Storyboard.Children.Add(animation);
                States.States.Add(state);
                return state;
            }

            States = new VisualStateGroup { Name = "States" };
            State("None");
            State("Manufactured", Set(TimeLine, "Visibility", Visibility.Visible), Set(Step1, "Opacity", 1.0));
            State("DeliveryToOffice", Set(TimeLine, "Visibility", Visibility.Visible), Set(Step1, "Opacity", 1.0),
                Set(Step2, "Opacity", 1.0));
            State("CardReady", Set(TimeLine, "Visibility", Visibility.Visible), Set(Step1, "Opacity", 1.0),
                Set(Step2, "Opacity", 1.0), Set(Step3, "Opacity", 1.0));
            State("ContactWithBank", Set(WarningPanel, "Visibility", Visibility.Visible),
                Set(CallButton, "Visibility", Visibility.Visible), Set(WarningRecomendations, "Visibility", Visibility.Visible));
            State("Error", Set(WarningPanel, "Visibility", Visibility.Visible));
            VisualStateManager.GetVisualStateGroups(root).Add(States);

            foreach (var named in new (string, object)[]
            {
                ("TimeLine", TimeLine), ("Step1", Step1), ("Step2", Step2), ("Step3", Step3), ("InfoPanel", InfoPanel),
                ("InfoButton", InfoButton), ("ReadyDate", ReadyDate), ("OfficeText", OfficeText),
                ("OfficeAddress", OfficeAddress), ("MapImage", MapImage), ("Recomendations", Recomendations),
                ("WarningPanel", WarningPanel), ("WarningStep", WarningStep),
                ("WarningRecomendations", WarningRecomendations), ("CallButton", CallButton)
            })
                RegisterName(named.Item1, named.Item2);

            InfoButton.Click += GoToOfficeClick;
            CallButton.Click += CallToBank;
        }
    }
}
