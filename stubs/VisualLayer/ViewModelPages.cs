// Plain stand-ins for the XAML pages of these screens, which are not in the first commit. Their view models reach
// into the attached page for a named element (GetView() as XPage), so each page holds those elements (and the product
// page the card delivery's control); whoever shows the screen attaches it with the elements it renders. The My
// Finances page holds the products' chart, and the product and mail pages' pivots load the tab swiped to.
using System.Linq;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Maps;

namespace Jaltario.Pages.Alf
{
    /// <summary>
    /// Page of AlfOperationsViewModel: the category button and amount box of the divide panel.
    /// </summary>
    public sealed class AlfOperationsPage : Windows.UI.Xaml.Controls.Page
    {
        public AlfOperationsPage(Button divideCategoryButton, TextBox divideAmountTextBox)
        {
            DivideCategoryButton = divideCategoryButton;
            DivideAmountTextBox = divideAmountTextBox;
        }

        private Button DivideCategoryButton { get; }

        private TextBox DivideAmountTextBox { get; }

        public Button GetDivideCategoryButton()
        {
            return DivideCategoryButton;
        }

        public TextBox GetDivideAmountTextBox()
        {
            return DivideAmountTextBox;
        }
    }

    /// <summary>
    /// Page of MyFinancesViewModel: the chart (PieChart, its ItemsSource bound to MiniProducts and ShowCredits to
    /// IsCreditsShowing) and under it the chart's CurrentItem, the segment tapped (turned to the top), whose tap passes
    /// it to ProductOnTap.
    /// </summary>
    public sealed class MyFinancesPage : Windows.UI.Xaml.Controls.Page
    {
        private readonly PieChart _chart = new PieChart();
        private readonly Button _current = new Button { Visibility = Visibility.Collapsed };

        public MyFinancesPage()
        {
            var page = new StackPanel();
            page.Children.Add(_chart);
            page.Children.Add(_current);
            Content = page;
            _chart.RegisterPropertyChangedCallback(PieChart.CurrentItemProperty, (sender, property) =>
            {
                _current.Content = _chart.CurrentItem;
                _current.Visibility = _chart.CurrentItem == null ? Visibility.Collapsed : Visibility.Visible;
            });
            _current.Click += (sender, e) => (DataContext as ViewModels.Alf.MyFinancesViewModel)?.ProductOnTap(_chart.CurrentItem);
            System.ComponentModel.PropertyChangedEventHandler apply = (sender, e) =>
            {
                _chart.ItemsSource = ((ViewModels.Alf.MyFinancesViewModel)sender).MiniProducts;
                _chart.ShowCredits = ((ViewModels.Alf.MyFinancesViewModel)sender).IsCreditsShowing;
            };
            Loaded += (sender, e) =>
            {
                apply(DataContext, null);
                ((ViewModels.Alf.MyFinancesViewModel)DataContext).PropertyChanged += apply;
            };
            Unloaded += (sender, e) => ((ViewModels.Alf.MyFinancesViewModel)DataContext).PropertyChanged -= apply;
        }
    }
}

namespace Jaltario.Pages.Products
{
    /// <summary>
    /// Page of the product detail view models: its title element anchors the call menu. Its header shows a card in
    /// delivery with DeliveryControl (its calls to the bank and to the office routed to the card's screen). Its pivot
    /// calls LoadPivotItemData for the tab shown when the page opens and each time its selection changes.
    /// </summary>
    public sealed class ProductDetailsPage : Windows.UI.Xaml.Controls.Page
    {
        private readonly StackPanel _header = new StackPanel();
        private ViewModels.Products.ProductDetailsViewModel _bound;

        public ProductDetailsPage()
            : this(new TextBlock())
        {
        }

        public ProductDetailsPage(FrameworkElement title)
        {
            Title = title;
            var page = new StackPanel();
            page.Children.Add(title);
            page.Children.Add(_header);
            Content = page;
            Loaded += (sender, e) =>
            {
                var details = DataContext as ViewModels.Products.ProductDetailsViewModel;
                if (details == null || details == _bound)
                    return;
                _bound = details;
                ShowHeader(details);
                details.PropertyChanged += (s, args) =>
                {
                    if (args.PropertyName == "HeaderItems")
                        ShowHeader(details);
                    // The pivot's SelectedIndex is bound to PivotSelectedIndex; its SelectionChanged loads the tab.
                    if (args.PropertyName == nameof(details.PivotSelectedIndex))
                        details.LoadPivotItemData();
                };
                // The pivot's Loaded loads the tab shown when the page opens.
                details.LoadPivotItemData();
            };
        }

        public FrameworkElement Title { get; }

        private void ShowHeader(ViewModels.Products.ProductDetailsViewModel details)
        {
            _header.Children.Clear();
            var card = details as ViewModels.Products.CardDetailsViewModel;
            foreach (var delivery in ((System.Collections.Generic.IEnumerable<object>)details.GetType().GetProperty("HeaderItems")?.GetValue(details)
                ?? new object[0]).OfType<Jaltario.Common.Models.DeliveryData>())
            {
                var control = new DeliveryControl { Info = delivery };
                if (card != null)
                {
                    control.CallToBankClick += (sender, e) => card.CallToBank(Title);
                    control.OfficeClick += (sender, e) => card.GoToOffice();
                }
                _header.Children.Add(control);
                control.RaiseLoaded();
            }
        }
    }

    /// <summary>
    /// Page of BankDetailsViewModel: the element rendered into the saved picture.
    /// </summary>
    public sealed class BankDetailsPage : Windows.UI.Xaml.Controls.Page
    {
        private readonly UIElement _capturedElement;

        public BankDetailsPage(UIElement capturedElement)
        {
            _capturedElement = capturedElement;
        }

        public UIElement GetCapturedElement()
        {
            return _capturedElement;
        }
    }
}

namespace Jaltario.Pages.Payments.Bill
{
    /// <summary>
    /// Page of PaymentBillViewModel: the receipt element rendered into the saved picture.
    /// </summary>
    public sealed class PaymentBillPage : Windows.UI.Xaml.Controls.Page
    {
        private readonly UIElement _capturedElement;

        public PaymentBillPage(UIElement capturedElement)
        {
            _capturedElement = capturedElement;
        }

        public UIElement GetCapturedElement()
        {
            return _capturedElement;
        }
    }
}

namespace Jaltario.Pages.Mail
{
    /// <summary>
    /// Page of MailViewModel: its pivot's SelectedIndex is bound to PivotSelectedIndex, and while the page is shown its
    /// SelectionChanged calls RefreshState, which loads the folder swiped to.
    /// </summary>
    public sealed class MailPage : Windows.UI.Xaml.Controls.Page
    {
        public MailPage()
        {
            System.ComponentModel.PropertyChangedEventHandler swiped = (sender, e) =>
            {
                if (e.PropertyName == nameof(ViewModels.Mail.MailViewModel.PivotSelectedIndex))
                    ((ViewModels.Mail.MailViewModel)sender).RefreshState();
            };
            Loaded += (sender, e) => ((ViewModels.Mail.MailViewModel)DataContext).PropertyChanged += swiped;
            Unloaded += (sender, e) => ((ViewModels.Mail.MailViewModel)DataContext).PropertyChanged -= swiped;
        }
    }
}

namespace Jaltario.Pages.Map
{
    /// <summary>
    /// Page of MapViewModel: the map control, and over it the list of points (PushpinList), the chosen point's details
    /// (DetailInfo) and the filter (MapFilter), each shown in its page state and bound to the view model.
    /// </summary>
    public sealed class MapPage : CachedPage
    {
        private readonly MapControl _mapControl;
        private readonly Controls.PushpinList _list = new Controls.PushpinList();
        private readonly Controls.DetailInfo _details = new Controls.DetailInfo();
        private readonly Controls.MapFilter _filter = new Controls.MapFilter();
        private ViewModels.Map.MapViewModel _bound;

        public MapPage()
            : this(new MapControl())
        {
        }

        public MapPage(MapControl mapControl)
        {
            _mapControl = mapControl;
            var page = new Grid();
            page.Children.Add(mapControl);
            page.Children.Add(_list);
            page.Children.Add(_details);
            page.Children.Add(_filter);
            Content = page;
            Loaded += (sender, e) => Bind(DataContext as ViewModels.Map.MapViewModel);
        }

        private void Bind(ViewModels.Map.MapViewModel map)
        {
            if (map == null || map == _bound)
                return;
            _bound = map;

            // A change that a binding passes on is not passed back while it is being applied.
            var updating = false;

            void Apply()
            {
                if (updating)
                    return;
                updating = true;
                _list.UserLocation = map.UserPosition;
                _list.Pushpins = map.PushpinsForListView;
                _list.IsOpen = map.PageState == Jaltario.Map.MapPageState.OpenListState;
                _details.UserLocation = map.UserPosition;
                _details.IsFullMode = map.DetailsInFullMode;
                _details.PushPin = map.SelectedSubPushPin ?? map.SelectedPushPin;
                _details.Visibility = _details.PushPin == null ? Visibility.Collapsed : Visibility.Visible;
                _filter.Setting = map.Filter;
                _filter.Visibility = map.PageState == Jaltario.Map.MapPageState.OpenFilterState ? Visibility.Visible : Visibility.Collapsed;
                updating = false;
            }

            Apply();
            map.PropertyChanged += (sender, e) => Apply();
            // The map control shows the view model's centre and zoom, as the markup binds them.
            _mapControl.Center = map.MapCenter;
            _mapControl.ZoomLevel = map.ZoomLevel;
            map.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(map.MapCenter))
                    _mapControl.Center = map.MapCenter;
                else if (e.PropertyName == nameof(map.ZoomLevel))
                    _mapControl.ZoomLevel = map.ZoomLevel;
            };
            _filter.RegisterPropertyChangedCallback(Controls.MapFilter.SettingProperty, (sender, property) =>
            {
                if (!updating)
                    map.Filter = _filter.Setting;
            });
            _list.PushpinSelected += (sender, e) => map.OnPushpinShowOnMap(e);
            _details.ShowOnMap += (sender, e) => map.OnPushpinShowOnMap(e);
            _details.PushpinSelected += (sender, e) => map.OnSubPushpinSelected(e, true);
        }

        public MapControl GetMapControl()
        {
            return _mapControl;
        }
    }
}

namespace Jaltario.Pages.Partners
{
    /// <summary>
    /// Page of PartnerMapViewModel: the map control.
    /// </summary>
    public sealed class PartnerMapPage : Windows.UI.Xaml.Controls.Page
    {
        private readonly MapControl _mapControl;

        public PartnerMapPage(MapControl mapControl)
        {
            _mapControl = mapControl;
        }

        public MapControl GetMapControl()
        {
            return _mapControl;
        }
    }
}
