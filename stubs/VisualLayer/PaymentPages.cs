// Stand-ins for the payment pages, whose XAML is not in the first commit. The payment form's page shows the fields of
// the step (PaymentViewModel.Fields); where a field's template (FieldTemplateSelector) opens a picker on a tap, the
// page holds a button for that field: a FieldBankInfo opens the bank list (SelectBankViewModel) and a FieldPhone the
// address book (SelectPhoneViewModel), each with that field as its Parameter, which the picker fills. The bank list's
// page filters the banks by the search text as its LiveSearchListView does, and a bank tapped goes to SelectBank.
using System.ComponentModel;
using System.Linq;
using Caliburn.Micro;
using Jaltario.Payments;
using Jaltario.Utils;
using Jaltario.Components.Controls;
using Jaltario.Payments.ViewModels;
using Jaltario.Payments.ViewModels.CustomFields;
using Jaltario.ViewModels;
using Jaltario.ViewModels.Payments;
using Jaltario.ViewModels.Payments.P2PTransfer;
using Windows.UI.Xaml.Controls;

namespace Jaltario.Pages.Payments
{
    /// <summary>
    /// Page of PaymentViewModel (and of the screens derived from it): a button for each field whose template opens a
    /// picker, shown while the page is.
    /// </summary>
    public class PaymentPage : Page
    {
        private readonly StackPanel _fields = new StackPanel();

        public PaymentPage()
        {
            Content = _fields;
            PropertyChangedEventHandler apply = (sender, e) =>
            {
                if (e == null || e.PropertyName == nameof(PaymentViewModel.Fields))
                    Show(((PaymentViewModel)DataContext).Fields);
            };
            Loaded += (sender, e) =>
            {
                apply(DataContext, null);
                ((PaymentViewModel)DataContext).PropertyChanged += apply;
            };
            Unloaded += (sender, e) => ((PaymentViewModel)DataContext).PropertyChanged -= apply;
        }

        private void Show(System.Collections.Generic.IEnumerable<FieldViewModel> fields)
        {
            _fields.Children.Clear();
            foreach (var field in (fields ?? Enumerable.Empty<FieldViewModel>()).Where(f => f.Visible && f.Editable && (f is FieldBankInfo || f is FieldPhone)))
            {
                // The bank's template shows the bank's name; the phone's its number.
                var button = new Button { Content = (field as FieldBankInfo)?.Bank ?? field };
                button.Click += (sender, e) =>
                {
                    var navigation = IoC.Get<IAdvancedNavigationService>();
                    if (field is FieldBankInfo bank)
                        navigation.NavigateToViewModel<SelectBankViewModel>(bank);
                    else
                        navigation.NavigateToViewModel<SelectPhoneViewModel>(field);
                };
                _fields.Children.Add(button);
            }
        }
    }
}

namespace Jaltario.Pages.Payments.P2PTransfer
{
    /// <summary>
    /// Page of P2PTransferAccountViewModel: the transfer by requisites, a payment form.
    /// </summary>
    public sealed class P2PTransferAccountPage : PaymentPage
    {
    }

    /// <summary>
    /// Page of SelectBankViewModel: the search box (SerchText) over the bank list (BanksList), a LiveSearchListView.
    /// </summary>
    public sealed class SelectBankPage : ControlPage<SelectBankViewModel, StackPanel>
    {
        private readonly TextBox _search = new TextBox { Name = "SearchBox" };
        private readonly LiveSearchListView _banks = new LiveSearchListView { IsItemClickEnabled = true };

        public SelectBankPage()
        {
            Control.Children.Add(_search);
            Control.Children.Add(_banks);
        }

        protected override void Apply(SelectBankViewModel viewModel)
        {
            _search.Text = viewModel.SerchText;
            _banks.ItemsSource = viewModel.BanksList;
            _banks.SearchText = viewModel.SerchText;
        }

        protected override void Route(SelectBankViewModel viewModel)
        {
            _search.TextChanged += (sender, e) => viewModel.SerchText = _search.Text;
            _banks.ItemClick += (sender, e) => viewModel.SelectBank((BankDict)e.ClickedItem);
        }
    }
}
