/*
 * Backs the details screen for one regular payment (autopayment), which has two pivot tabs: a
 * details list with a header, and an operation history. The caller assigns `Parameter`, and the
 * title and the delay/recovery button visibilities are computed from it on every read. `Load`
 * looks at `PivotSelectedIndex` and fills only the selected tab, reusing data it already has
 * unless an update is forced. The history arrives in pages by offset. The app bar handlers map the
 * payment type to a form type and a header, then either open the payment form directly (edit) or
 * first run two pay-service steps (delay, recovery, removal).
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Windows.UI.Xaml;
using Caliburn.Micro;
using Jaltario.Api.Portable.Core;
using Jaltario.AutoPayments;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core;
using Jaltario.Payments;
using Jaltario.Payments.Steps;
using Jaltario.Utils;

namespace Jaltario.ViewModels.Payments.AutoPayment
{
    /// <summary>
    /// Представляет информацию для детальной информации автоплатежа.
    /// </summary>
    [DemoMarker(false)]
    public class AutopaymentDetailsViewModel : PopupLoadingViewModel
    {
        private readonly IAutoPaymentManager _autoPaymentManager;
        private readonly IPayService _payService;
        /// <summary>
        /// Backing field for `Parameter` and, through the `AutoPayment` alias, the only source for
        /// every type and `Active` check here. It must be set before `DetailsTitle` or either
        /// button visibility is read, because those dereference it without a null check.
        /// </summary>
        private RegularPayment _parameter;
        private int _pivotSelectedIndex;

        public AutopaymentDetailsViewModel(
            IAutoPaymentManager autoPaymentManager, IPayService payService)
        {
            _autoPaymentManager = autoPaymentManager;
            _payService = payService;
            // Both start hidden, so the operations tab shows neither the "load more" footer nor
            // the empty-list message until `LoadOperations` decides which one applies.
            OperationFooterVisibile = Visibility.Collapsed;
            OperationDefMessageVisibility = Visibility.Collapsed;
        }

        public RegularPayment Parameter
        {
            get { return _parameter; }
            set
            {
                if (Equals(_parameter, value))
                    return;

                _parameter = value;
                // The title and the visibility properties have no backing fields and are computed
                // from the payment, so each one gets its own change notification when the payment
                // is replaced.
                NotifyOfPropertyChange(() => AutoPayment);
                NotifyOfPropertyChange(() => AppBarButtonDelayVisibility);
                NotifyOfPropertyChange(() => AppBarButtonRecoveryVisibility);
                NotifyOfPropertyChange(() => DetailsTitle);
                NotifyOfPropertyChange(() => Parameter);
            }
        }

        public RegularPayment AutoPayment
        {
            get { return Parameter; }
        }

        /// <summary>
        /// Выделенный элемент pivot'а.
        /// </summary>
        public int PivotSelectedIndex
        {
            get { return _pivotSelectedIndex; }
            set
            {
                if (_pivotSelectedIndex == value)
                    return;

                Set(ref _pivotSelectedIndex, value);
                // Switching tabs loads the newly selected tab. The returned task is not awaited,
                // so the setter returns before that tab's data arrives.
                Load();
                NotifyOfPropertyChange(() => PivotSelectedIndex);
            }
        }

        /// <summary>
        /// видимость кнопки для приостановки автоплатежа
        /// </summary>
        public Visibility AppBarButtonDelayVisibility
        {
            get
            {
                // The delay button shows only for an active payment of the two transfer types. The
                // recovery button uses the opposite `Active` test, so at most one of them is
                // visible. For any other type, such as `PhoneInternet`, both are collapsed.
                if(AutoPayment.Active)
                    if(AutoPayment.Type.Value == AutoPaymentType.PrivateTransfers ||
                        AutoPayment.Type.Value == AutoPaymentType.PrivateTransfersToAnotherBank)
                        return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// видимость кнопки для восстановления автоплатежа
        /// </summary>
        public Visibility AppBarButtonRecoveryVisibility
        {
            get
            {
                if (!AutoPayment.Active)
                    if (AutoPayment.Type.Value == AutoPaymentType.PrivateTransfers ||
                        AutoPayment.Type.Value == AutoPaymentType.PrivateTransfersToAnotherBank)
                        return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        protected override async void OnInitialize()
        {
            base.OnInitialize();
            // The index starts at 0, so the first load fills the details tab.
            await AddTask(Load());
        }

        /// <inheritdoc />
        public override async Task Load(bool isMustUpdate = false, CancellationToken token = new CancellationToken())
        {
            // Index 0 loads details and 1 loads operations. Any other index loads nothing.
            if (PivotSelectedIndex == 0)
                await LoadDetails(isMustUpdate);
            else if (PivotSelectedIndex == 1)
            {
                await LoadOperations(isMustUpdate);
            }
        }

        #region DetailsPage

        public String DetailsTitle
        {
            // Only transfers to another bank get the "автоперевод" key. Every other type,
            // `PrivateTransfers` included, gets "автоплатеж".
            get { return AutoPayment.Type.Value != AutoPaymentType.PrivateTransfersToAnotherBank ? LocalizeStrings.Get("автоплатеж") : LocalizeStrings.Get("автоперевод"); }
        }
        
        private AutoPaymentDetailsHeaderViewModel _detailsHeader;
        public AutoPaymentDetailsHeaderViewModel DetailsHeader
        {
            get { return _detailsHeader; }
            set
            {
                if (Equals(_detailsHeader, value))
                    return;

                _detailsHeader = value;
                NotifyOfPropertyChange(() => DetailsHeader);
            }
        }

        private List<string> _detailsList;
        public List<string> DetailsList
        {
            get { return _detailsList; }
            set
            {
                if (Equals(_detailsList, value))
                    return;

                Set(ref _detailsList, value);
                NotifyOfPropertyChange(() => DetailsList);
            }
        }

        private async Task LoadDetails(bool isMustUpdate = false)
        {
            // Details are fetched once and then reused until an update is forced. If the manager
            // returns null, both properties become null, so the next `Load` asks again.
            if (DetailsList != null && !isMustUpdate)
                return;

            AutoPaymentDetailsResult result = await _autoPaymentManager.GetDetailsAsync(AutoPayment, isMustUpdate);
            DetailsList = result?.Details;
            DetailsHeader = result?.Header;
        }

        private ObservableCollection<AutoPaymentOperationViewModel> _operationsList;
        public ObservableCollection<AutoPaymentOperationViewModel> OperationsList
        {
            get { return _operationsList; }
            set
            {
                if (Equals(_operationsList, value))
                    return;

                _operationsList = value;
                NotifyOfPropertyChange(() => OperationsList);
            }
        }

        private Visibility _operationDefMessageVisibility;
        public Visibility OperationDefMessageVisibility
        {
            get { return _operationDefMessageVisibility; }
            set
            {
                if(_operationDefMessageVisibility == value)
                    return;

                _operationDefMessageVisibility = value;
                NotifyOfPropertyChange(() => OperationDefMessageVisibility);
            }
        }

        private Visibility _operationFooterVisibile;
        public Visibility OperationFooterVisibile
        {
            get { return _operationFooterVisibile; }
            set
            {
                if (_operationFooterVisibile == value)
                    return;

                _operationFooterVisibile = value;
                NotifyOfPropertyChange(() => OperationFooterVisibile);
            }
        }

        private async Task LoadOperations(bool isMustUpdate = false)
        {
            // Same caching rule as the details. When the first request comes back empty,
            // `OperationsList` stays null, so every return to this tab repeats the request.
            if (!isMustUpdate && OperationsList != null)
                return;

            // The footer is hidden while the request runs, so "load more" cannot be pressed during
            // the initial load.
            OperationFooterVisibile = Visibility.Collapsed;
            // Offset 0 asks for the first page.
            List<AutoPaymentOperationViewModel> operations = await _autoPaymentManager.GetOperationsAsync(AutoPayment, 0);
            if (operations != null && operations.Count > 0)
            {
                OperationDefMessageVisibility = Visibility.Collapsed;
                OperationsList = new ObservableCollection<AutoPaymentOperationViewModel>(operations);
                // A result of exactly 10 items is treated as a full page, meaning more may follow.
                // For example, 10 items show the footer and 7 hide it. If a later page comes back
                // empty, `LoadMoreOperations` hides the footer again.
                OperationFooterVisibile = operations.Count == 10 ? Visibility.Visible : Visibility.Collapsed; 
            }
            else
            {
                // Only the message is switched on here. `OperationsList` keeps whatever it held
                // before this call.
                OperationDefMessageVisibility = Visibility.Visible;
            } 
        }

        /// <summary>
        /// Appends the next page, using the count already shown as the offset. With 10 operations
        /// loaded, the request starts at 10. This relies on `OperationsList` being non-null, which
        /// holds when the footer was shown by `LoadOperations`.
        /// </summary>
        public async void LoadMoreOperations()
        {
            // The footer is hidden before the request so a second click cannot ask for the same
            // offset twice.
            OperationFooterVisibile = Visibility.Collapsed;
            List<AutoPaymentOperationViewModel> operations = await _autoPaymentManager.GetOperationsAsync(AutoPayment, OperationsList.Count);
            if (operations != null)
            {
                foreach (AutoPaymentOperationViewModel opertion in operations)
                {
                    // Items are added one at a time to the existing `ObservableCollection`, so the
                    // bound list grows in place instead of being replaced.
                    OperationsList.Add(opertion);
                }

                // If the manager returns null, the footer stays hidden and nothing is added.
                OperationFooterVisibile = operations.Count == 10 ? Visibility.Visible : Visibility.Collapsed;
            } 
        }

        #endregion

        #region Operations

        /// <summary>
        /// Обработчик нажатия на кнопку редактирования платежа.
        /// </summary>
        public async void AppBarButtonEditClick()
        {
            PaymentFormType type;
            string header;

            // Editing skips the pay service and opens the payment form at once. Types without an
            // edit form end the handler with no action.
            switch (AutoPayment.Type.Value)
            {
                case AutoPaymentType.PhoneInternet: // автоплатеж за телефон
                    type = PaymentFormType.AutoPaymentPhoneEdit;
                    header = LocalizeStrings.Get("РЕДАКТИРОВАНИЕ АВТОПЛАТЕЖА");
                    break;
                case AutoPaymentType.PrivateTransfers: // автоплатеж перевод
                    type = PaymentFormType.AutoPaymentTransferEdit;
                    header = LocalizeStrings.Get("РЕДАКТИРОВАНИЕ АВТОПЛАТЕЖА");
                    break;
                case AutoPaymentType.PrivateTransfersToAnotherBank:
                    type = PaymentFormType.AutoPaymentTransferExternBankEdit;
                    header = LocalizeStrings.Get("РЕДАКТИРОВАНИЕ АВТОПЕРЕВОДА");
                    break;
                default:
                    return;
            }

            var param = GenerateParam(type, header);
            NavigationService.NavigateToViewModel<PaymentViewModel>(param);
        }

        /// <summary>
        /// Обработчик кнопки приостановки платежа.
        /// </summary>
        public async void AppBarButtonDelayClick()
        {
            PaymentFormType type;
            string header;

            // Only the two transfer types can be suspended, which matches the rule in
            // `AppBarButtonDelayVisibility`. Any other type returns silently.
            switch (AutoPayment.Type.Value)
            {
                case AutoPaymentType.PrivateTransfers: // автоплатеж перевод
                    type = PaymentFormType.AutoPaymentTransferAdjournment;
                    header = LocalizeStrings.Get("ПРИОСТАНОВКА АВТОПЛАТЕЖА");
                    break;
                case AutoPaymentType.PrivateTransfersToAnotherBank:
                    type = PaymentFormType.AutoPaymentTransferToOtherBankAdjournment;
                    header = LocalizeStrings.Get("ПРИОСТАНОВКА АВТОПЕРЕВОДА");
                    break;
                default:
                    return;
            }

            var param = GenerateParam(type, header);
            OneClickPayment(param);
        }

        /// <summary>
        /// Обработчик нажатия на кнопку восстановления платежа.
        /// </summary>
        public async void AppBarButtonRecoveryClick()
        {
            PaymentFormType type;
            string header;

            // Same type set as the delay handler. Here the form type requests resumption instead
            // of suspension.
            switch (AutoPayment.Type.Value)
            {
                case AutoPaymentType.PrivateTransfers: // автоплатеж перевод
                    type = PaymentFormType.AutoPaymentTransferRecovery;
                    header = LocalizeStrings.Get("ВОЗОБНОВЛЕНИЕ АВТОПЛАТЕЖА");
                    break;
                case AutoPaymentType.PrivateTransfersToAnotherBank:
                    type = PaymentFormType.AutoPaymentTransferToOtherBankRecovery;
                    header = LocalizeStrings.Get("ВОЗОБНОВЛЕНИЕ АВТОПЕРЕВОДА");
                    break;
                default:
                    return;
            }

            var param = GenerateParam(type, header);
            OneClickPayment(param);
        }

        /// <summary>
        /// Обработчик нажатия на кнопку удаления платежа.
        /// </summary>
        public async void AppBarButtonDeleteClick()
        {
            PaymentFormType type;
            string header;

            // Removal covers the phone type as well as both transfer types.
            switch (AutoPayment.Type.Value)
            {
                case AutoPaymentType.PhoneInternet: // автоплатеж за телефон
                    type = PaymentFormType.AutoPaymentPhoneRemoval;
                    header = LocalizeStrings.Get("ОТКЛЮЧЕНИЕ АВТОПЛАТЕЖА");
                    break;
                case AutoPaymentType.PrivateTransfers: // автоплатеж перевод
                    type = PaymentFormType.AutoPaymentTransferRemoval;
                    header = LocalizeStrings.Get("ОТКЛЮЧЕНИЕ АВТОПЛАТЕЖА");
                    break;
                case AutoPaymentType.PrivateTransfersToAnotherBank:
                    type = PaymentFormType.AutoPaymentTransferToOtherBankRemoval;
                    header = LocalizeStrings.Get("ОТКЛЮЧЕНИЕ АВТОПЕРЕВОДА");
                    break;
                default:
                    return;
            }

            var param = GenerateParam(type, header);
            OneClickPayment(param);
        }

        /// <summary>
        /// запуск оплаты с одного клика
        /// </summary>
        public async void OneClickPayment(PayParameters param)
        {
            // Runs the first pay step. The second step is attempted only if the first was not
            // cancelled, returned a result and reported success.
            TaskCancellable<PayStep> first = await AddTask(_payService.Start(param));

            if (!first.IsCanceled && first.Result != null && first.Result.IsSuccess)
            {
                // The second step gets the first step's result as its input. Any cancellation,
                // null result or failure at either step ends the method with no navigation.
                TaskCancellable<PayStep> last = await AddTask(_payService.Next(first.Result));
                if (!last.IsCanceled && last.Result != null && last.Result.IsSuccess)
                {
                    // The same parameter object already passed to `Start` is switched to the
                    // payment action only after both steps succeed, and is then handed to the
                    // payment form.
                    param.Action = PayAction.Payment;
                    NavigationService.NavigateToViewModel<PaymentViewModel>(param);
                }
            }
        }

        private PayParameters GenerateParam(PaymentFormType type, string header)
        {
            var param = new PayParameters
            {
                PaymentType = type,
                Header = header
            };

            // The custom parameter carries only the `Id` of the shown autopayment, which is how
            // the form knows which payment to act on.
            param.AddCustomParameter(new AutoPaymentParams { Id = AutoPayment.Id });
            return param;
        }

        #endregion
    }
}
