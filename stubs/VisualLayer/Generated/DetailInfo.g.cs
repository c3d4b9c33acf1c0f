// Generated part of Jaltario/Pages/Map/Controls/DetailInfo.xaml, as the XAML compiler writes it:
// InitializeComponent builds the resources, visual states and elements the .xaml declares (the work of the XAML
// loader), sets the x:Name fields and hooks up the events it names.
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Documents;
using Windows.UI.Xaml.Media.Animation;

namespace Jaltario.Pages.Map.Controls
{
    partial class DetailInfo : global::Windows.UI.Xaml.Controls.UserControl
    {
        private DataTemplate CashpointShortListItemDataTemplate;
        private VisualStateGroup DetailsStates;
        private VisualState StandartState;
        private VisualState FullModeState;
        private Grid ListGrid;
        private TextBlock ListTextAddress;
        private StackPanel ListPanelDistance;
        private TextBlock ListTextDistance;
        private ListView LbCashpoints;
        private Grid DetailsGrid;
        private Button BtnShowOnMap;
        private Button BtnChooseOffice;
        private TextBlock TextName;
        private TextBlock TextAddress;
        private StackPanel PanelDistance;
        private TextBlock TextDistance;
        private TextBlock PanelState;
        private Run TextState;
        private TextBlock PanelAccess;
        private Run TextAccess;
        private TextBlock WorkTime;
        private Run TextTime;
        private StackPanel PanelPhone;
        private HyperlinkButton TextPhone;

        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;

            CashpointShortListItemDataTemplate = new DataTemplate(() => new StackPanel { Margin = new Thickness(0, 0, 0, 12) });
            Resources["CashpointShortListItemDataTemplate"] = CashpointShortListItemDataTemplate;

            ListTextAddress = new TextBlock { TextWrapping = TextWrapping.Wrap };
            ListTextDistance = new TextBlock();
            ListPanelDistance = new StackPanel { Orientation = Orientation.Horizontal, Visibility = Visibility.Collapsed };
            ListPanelDistance.Children.Add(ListTextDistance);
            LbCashpoints = new ListView
            {
                IsItemClickEnabled = true,
                SelectionMode = ListViewSelectionMode.None,
                ItemTemplate = CashpointShortListItemDataTemplate
            };
            Grid.SetRow(ListPanelDistance, 1);
            Grid.SetRow(LbCashpoints, 2);
            ListGrid = new Grid { Visibility = Visibility.Collapsed };
            ListGrid.Children.Add(ListTextAddress);
            ListGrid.Children.Add(ListPanelDistance);
            ListGrid.Children.Add(LbCashpoints);

            BtnShowOnMap = new Button { Visibility = Visibility.Collapsed };
            BtnChooseOffice = new Button { Visibility = Visibility.Collapsed };
            var buttons = new StackPanel { Orientation = Orientation.Horizontal };
            buttons.Children.Add(BtnShowOnMap);
            buttons.Children.Add(BtnChooseOffice);

            TextName = new TextBlock { TextWrapping = TextWrapping.Wrap };
            TextAddress = new TextBlock { TextWrapping = TextWrapping.Wrap };
            TextDistance = new TextBlock();
            PanelDistance = new StackPanel { Orientation = Orientation.Horizontal, Visibility = Visibility.Collapsed };
            PanelDistance.Children.Add(TextDistance);
            TextState = new Run();
            PanelState = new TextBlock { TextWrapping = TextWrapping.Wrap };
            PanelState.Inlines.Add(TextState);
            TextAccess = new Run();
            PanelAccess = new TextBlock { TextWrapping = TextWrapping.Wrap };
            PanelAccess.Inlines.Add(TextAccess);
            TextTime = new Run();
            WorkTime = new TextBlock { TextWrapping = TextWrapping.Wrap };
            WorkTime.Inlines.Add(TextTime);
            TextPhone = new HyperlinkButton();
            PanelPhone = new StackPanel { Orientation = Orientation.Horizontal };
            PanelPhone.Children.Add(TextPhone);
            var details = new StackPanel();
            Grid.SetRow(details, 1);
            foreach (var element in new UIElement[] { TextName, TextAddress, PanelDistance, PanelState, PanelAccess, WorkTime, PanelPhone })
                details.Children.Add(element);
            DetailsGrid = new Grid { Visibility = Visibility.Collapsed };
            DetailsGrid.Children.Add(buttons);
            DetailsGrid.Children.Add(details);

            var root = new Grid();
            root.Children.Add(ListGrid);
            root.Children.Add(DetailsGrid);
            Content = root;

            var showOnMap = new ObjectAnimationUsingKeyFrames();
            showOnMap.KeyFrames.Add(new DiscreteObjectKeyFrame { KeyTime = System.TimeSpan.Zero, Value = Visibility.Visible });
            Storyboard.SetTarget(showOnMap, BtnShowOnMap);
            Storyboard.SetTargetProperty(showOnMap, "Visibility");
            DetailsStates = new VisualStateGroup { Name = "DetailsStates" };
            StandartState = new VisualState { Name = "StandartState" };
            FullModeState = new VisualState { Name = "FullModeState", Storyboard = new Storyboard() };
            FullModeState.Storyboard.Children.Add(showOnMap);
            DetailsStates.States.Add(StandartState);
            DetailsStates.States.Add(FullModeState);
            VisualStateManager.GetVisualStateGroups(root).Add(DetailsStates);

            foreach (var named in new (string, object)[]
            {
                ("CashpointShortListItemDataTemplate", CashpointShortListItemDataTemplate), ("ListGrid", ListGrid),
                ("ListTextAddress", ListTextAddress), ("ListPanelDistance", ListPanelDistance),
                ("ListTextDistance", ListTextDistance), ("LbCashpoints", LbCashpoints), ("DetailsGrid", DetailsGrid),
                ("BtnShowOnMap", BtnShowOnMap), ("BtnChooseOffice", BtnChooseOffice), ("TextName", TextName),
                ("TextAddress", TextAddress), ("PanelDistance", PanelDistance), ("TextDistance", TextDistance),
                ("PanelState", PanelState), ("TextState", TextState), ("PanelAccess", PanelAccess),
                ("TextAccess", TextAccess), ("WorkTime", WorkTime), ("TextTime", TextTime), ("PanelPhone", PanelPhone),
                ("TextPhone", TextPhone)
            })
                RegisterName(named.Item1, named.Item2);

            LbCashpoints.ItemClick += ListOnItemClick;
            BtnShowOnMap.Click += BtnShowOnMapOnClick;
            BtnChooseOffice.Click += BtnChooseOfficeOnClick;
            TextPhone.Click += HyperlinkPhoneOnClick;
        }
    }
}
