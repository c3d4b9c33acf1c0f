// Plain stand-ins for the XAML pages of these screens, which stay out of the build with the visual layer (they are
// not in the first commit either). Their view models reach into the attached page for a named element
// (GetView() as XPage), so each page holds only those elements; whoever shows the screen attaches it with the
// elements it renders.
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
    /// Page of the product detail view models: its title element anchors the call menu.
    /// </summary>
    public sealed class ProductDetailsPage : Windows.UI.Xaml.Controls.Page
    {
        public ProductDetailsPage(FrameworkElement title)
        {
            Title = title;
        }

        public FrameworkElement Title { get; }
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
