// Plain stand-ins for the XAML pages of these screens, which are not in the first commit. Their view models reach
// into the attached page for a named element (GetView() as XPage), so each page holds those elements (and the product
// page the card delivery's control); whoever shows the screen attaches it with the elements it renders.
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
}

namespace Jaltario.Pages.Products
{
    /// <summary>
    /// Page of the product detail view models: its title element anchors the call menu. Its header shows a card in
    /// delivery with DeliveryControl (its calls to the bank and to the office routed to the card's screen).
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
                };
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

namespace Jaltario.Pages.Map
{
    /// <summary>
    /// Page of MapViewModel: the map control.
    /// </summary>
    public sealed class MapPage : Windows.UI.Xaml.Controls.Page
    {
        private readonly MapControl _mapControl;

        public MapPage(MapControl mapControl)
        {
            _mapControl = mapControl;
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
