// Stand-ins for the views of the payment-choice screens, whose XAML is not in the first commit: each holds the
// PaymentsListControl, binds its properties to the view model (DataContext) as the view's {Binding} entries would,
// and routes its ItemSelected event to the view model's PaymentSelected($selectedPayment), as cal:Message.Attach
// does. The bindings are made when the view is loaded and follow the view model's PropertyChanged.
using System.ComponentModel;
using Jaltario.Components.Controls;
using Jaltario.ViewModels;
using Jaltario.ViewModels.Payments;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Jaltario.Pages
{
    /// <summary>
    /// View of PaymentsListViewModel: the menu's Payments page.
    /// </summary>
    public sealed class PaymentsListView : UserControl
    {
        public PaymentsListView()
        {
            PaymentsList = new PaymentsListControl();
            Content = PaymentsList;
            Loaded += (sender, e) => PaymentViewBinding.Bind(PaymentsList, DataContext as SelectPaymentViewModel);
        }

        public PaymentsListControl PaymentsList { get; }
    }

    internal static class PaymentViewBinding
    {
        public static void Bind(PaymentsListControl list, SelectPaymentViewModel viewModel)
        {
            // A page shown again is loaded again; its bindings stay.
            if (viewModel == null || list.DataContext == viewModel)
                return;
            list.DataContext = viewModel;

            void Apply()
            {
                list.ServicePaymentIds = viewModel.ServicePaymentIds;
                list.FromProductId = viewModel.FromProductId;
                list.IsAutoPayment = viewModel.IsAutoPayment;
                list.ShowAutoTransfer = viewModel.ShowAutoTrasfer;
                var menuList = viewModel as PaymentsListViewModel;
                if (menuList == null)
                    return;
                list.CrowdgiftingUnreadCount = menuList.CrowdgiftingUnreadCount ?? "0";
                list.ShowСraudgifting = menuList.IsCrowdgiftingEnabled;
                list.Marketplace = menuList.Marketplace;
                list.QrCode = menuList.QrCode;
                list.IsGosuslugi = menuList.IsGosuslugi;
                list.IsPensionTransfer = menuList.IsPensionTransfer;
                list.IsPensionReport = menuList.IsPensionReport;
            }

            Apply();
            ((INotifyPropertyChanged)viewModel).PropertyChanged += (sender, e) => Apply();
            list.ItemSelected += (sender, e) => viewModel.PaymentSelected(e);
        }
    }
}

namespace Jaltario.Pages.Payments
{
    /// <summary>
    /// Page of SelectPaymentViewModel: the payment choice opened from a card or for a new autopayment.
    /// </summary>
    public sealed class SelectPaymentPage : Page
    {
        public SelectPaymentPage()
        {
            PaymentsList = new PaymentsListControl();
            Content = PaymentsList;
            Loaded += (sender, e) => PaymentViewBinding.Bind(PaymentsList, DataContext as SelectPaymentViewModel);
        }

        public PaymentsListControl PaymentsList { get; }
    }
}
