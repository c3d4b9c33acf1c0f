/*
 * Drives the telecom screen in its client state, starting from a `Parameter` that must already
 * hold the phone and balance data. On initialize it takes the provider id from the telecom manager
 * and reuses it as the service id. It then looks up a billing id from the first saved service
 * payment. With those it builds payment parameters that carry the recommended refill sum and the
 * masked phone number. Finally it calls the base `Activate`, which starts the payment and passes
 * the resulting step back through the `FillFields` override, so this class's `ListFields` are
 * filled asynchronously after initialization returns.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Jaltario.Common;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Payments;
using Jaltario.Payments.Steps;
using Jaltario.Payments.ViewModels;
using Jaltario.Payments.ViewModels.CustomFields;
using Jaltario.ServicePayment;
using Jaltario.Telecom;
using Caliburn.Micro;
using System.Linq.Expressions;

namespace Jaltario.ViewModels.Telecom
{
    public class TelecomInfoClientViewModel : TelecomInfoViewModel
    {
        private TelecomPhoneProduct _parameter;
        private ObservableCollection<FieldViewModel> _listFields;
        private readonly ITelecomManager _telecomManager;
        private readonly IServicePaymentManager _servicePaymentManager;

        public TelecomPhoneProduct Parameter
        {
            get { return _parameter; }
            set
            {
                // Setting `Parameter` also refreshes `BalanceInfo` and `PhoneInfo`, because both
                // are read straight from it.
                if (Equals(_parameter, value))
                    return;
                _parameter = value;
                NotifyOfPropertyChange(() => BalanceInfo);
                NotifyOfPropertyChange(() => PhoneInfo);
                NotifyOfPropertyChange(() => Parameter);
            }
        }

        public ObservableCollection<FieldViewModel> ListFields
        {
            get { return _listFields; }
            set
            {
                if (Equals(_listFields, value))
                    return;
                _listFields = value;
                NotifyOfPropertyChange(() => ListFields);
            }
        }

        /// <summary>
        /// Both getters dereference `Parameter`, so reading them before it is set throws a
        /// `NullReferenceException`.
        /// </summary>
        public TelecomBalance BalanceInfo => Parameter.TelecomBalance;
        public TelecomPhone PhoneInfo => Parameter.TelecomPhone;

        protected override void SelectedFirstPivot()
        {
            // The analytics event is sent before the base hook runs, each time pivot 0 is
            // selected.
            AnalyticsManager.WithParam("Jaltario Telecom", "Yes").SendEvent("Telecom Refill Show");
            base.SelectedFirstPivot();
        }

        protected override void SelectedSecondPivot()
        {
            AnalyticsManager.WithParam("Jaltario Telecom", "Yes").SendEvent("Telecom Promo Show");
            base.SelectedSecondPivot();
        }

        public TelecomInfoClientViewModel(IPayService payService, ITelecomManager telecomManager, IServicePaymentManager servicePaymentManager) : base(payService)
        {
            _telecomManager = telecomManager;
            _servicePaymentManager = servicePaymentManager;
            PageState = TelecomState.Client;
        }

        protected async override void OnInitialize()
        {
            ProviderId = _telecomManager.GetProviderId();
            // The service id is the same value as the provider id, so the `Service` and `Provider`
            // entries built later carry equal ids.
            ServiceId = ProviderId;

            var taskGetBillingId = await AddTask(GetBillingId(ProviderId));
            // If the lookup is cancelled, the method stops here: no payment parameters are built
            // and `Activate` is never called, so `ListFields` stays unset.
            if (taskGetBillingId.IsCanceled)
                return;

            // This can be null when there are no saved payments for the provider, and that null is
            // copied into the payment below.
            BillingId = taskGetBillingId.Result;

            // `BillingId` and `PhoneNumber` must be assigned before the next line, because
            // `PrepareMobilePaymentParameters` copies their current values rather than reading
            // them later.
            PhoneNumber = PhoneInfo.MaskPhoneNumber;
            PaymentParameters = PrepareMobilePaymentParameters();

            Activate();
        }

        private PayParameters PrepareMobilePaymentParameters()
        {
            var paymentParameters = new PayParameters
            {
                Header = LocalizeStrings.Get("ОПЛАТА МОБИЛЬНОГО ТЕЛЕФОНА"),
                PaymentType = PaymentFormType.ServicePayment
            };

            paymentParameters.FieldPrepareParameters = new FieldsPrepareParameters
            {
                PrepareAmount = _telecomManager.GetRecommendedSumToRefill()
            };

            paymentParameters.AddCustomParameter(new RurPayJurParams
            {
                ServicePayment = new ServicePaymentElementViewModel(new Payment
                {
                    Billing = BillingId,
                    Service = new Provider() { Id = ProviderId },
                    Provider = new Provider() { Id = ServiceId }
                }),
                PreparePhone = PhoneNumber
            });

            return paymentParameters;
        }

        protected override void FillFields(PayStep initStep)
        {
            if (initStep == null)
                return;

            // Only the first service-payment element is removed, and it is removed from the step's
            // own list, so the stored step changes too; any other fields keep their order.
            var card = initStep.ResultFields.FirstOrDefault(p => p is FieldServicePaymentElement);
            if (card != null)
            {
                initStep.ResultFields.Remove(card);
            }

            ListFields = new ObservableCollection<FieldViewModel>(initStep.ResultFields);
        }

        private async Task<string> GetBillingId(string serviceId)
        {
            var paymentList = await _servicePaymentManager.GetPayments(serviceId);

            // It returns null when the list is null or empty; otherwise it returns the billing id
            // of the first payment only, e.g. with two saved payments the second is ignored.
            return paymentList?.FirstOrDefault()?.GetPaymentData().BillingId;
        }
    }
}
