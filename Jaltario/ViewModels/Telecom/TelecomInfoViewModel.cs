/*
 * Base view model for the telecom info screen that holds the ids, phone number and payment
 * parameters a subclass fills in, plus the page state. `Activate` runs `ActivateTask` through
 * `AddTask`. That task starts a payment from the current `PaymentParameters`, keeps the returned
 * step in `_initStep`, and hands it to the `FillFields` hook. `NextStep` later advances that same
 * stored step, tags the returned parameters with the `CheckOEBilling` action and navigates to
 * `PaymentViewModel`. Pivot selection is routed by index to two virtual hooks.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Jaltario.WL.Systems.Analytic;
using Jaltario.Common;
using Jaltario.Common.Models;
using Jaltario.Payments;
using Jaltario.Payments.Steps;
using Jaltario.Payments.ViewModels;
using Jaltario.ServicePayment;
using Jaltario.Telecom;
using Jaltario.ViewModels.Payments;
using Caliburn.Micro;
using Jaltario.ViewModels.Internet;
using Jaltario.Models.ServicePayment;
using Jaltario.Models;
using Jaltario.Services;
using Jaltario.WL.Systems.Logging;
using Jaltario.WindowsPhone.DataBase.ServicePayment;

namespace Jaltario.ViewModels.Telecom
{
    public class TelecomInfoViewModel : PopupLoadingViewModel
    {
        private readonly IPayService _payService;
        private PayStep _initStep;
        private string _providerId;
        private string _billingId;
        private string _serviceId;
        private PayParameters _paymentParameters;
        private string _phoneNumber;
        private TelecomState _pageState;

        protected string ProviderId
        {
            get { return _providerId; }
            set
            {
                // The static `string.Equals` treats two nulls as equal, so re-setting the same
                // value, null included, raises no change notification; the other string properties
                // below follow the same rule.
                if (string.Equals(_providerId, value))
                    return;
                _providerId = value;
                NotifyOfPropertyChange(() => ProviderId);
            }
        }

        protected string BillingId
        {
            get { return _billingId; }
            set
            {
                if (string.Equals(_billingId, value))
                    return;
                _billingId = value;
                NotifyOfPropertyChange(() => BillingId);
            }
        }

        protected string ServiceId
        {
            get { return _serviceId; }
            set
            {
                if (string.Equals(_serviceId, value))
                    return;
                _serviceId = value;
                NotifyOfPropertyChange(() => ServiceId);
            }
        }

        protected PayParameters PaymentParameters
        {
            get { return _paymentParameters; }
            set
            {
                if (Equals(_paymentParameters, value))
                    return;
                _paymentParameters = value;
                NotifyOfPropertyChange(() => PaymentParameters);
            }
        }

        protected string PhoneNumber
        {
            get { return _phoneNumber; }
            set
            {
                if (string.Equals(_phoneNumber, value))
                    return;
                _phoneNumber = value;
                NotifyOfPropertyChange(() => PhoneNumber);
            }
        }

        public TelecomState PageState
        {
            get { return _pageState; }
            set
            {
                if (_pageState == value)
                    return;
                _pageState = value;
                NotifyOfPropertyChange(() => PageState);
            }
        }

        public void SelectionChanged(int index)
        {
            // Only indexes 0 and 1 are handled; any other index, e.g. 2, does nothing.
            if (index == 0)
            {
                SelectedFirstPivot();
            }
            else if (index == 1)
            {
                SelectedSecondPivot();
            }
        }
        
        protected TelecomInfoViewModel(IPayService payService)
        {
            _payService = payService;
        }

        /// <summary>
        /// As `async void`, this method cannot be awaited, so a caller such as `OnInitialize`
        /// returns before `FillFields` has run.
        /// </summary>
        protected async void Activate()
        {
            await AddTask(ActivateTask);
        }

        /// <summary>
        /// The default does nothing; it receives null when starting the payment was cancelled.
        /// </summary>
        protected virtual void FillFields(PayStep initStep)
        {

        }

        protected virtual void SelectedFirstPivot()
        {
        }

        protected virtual void SelectedSecondPivot()
        {
        }

        protected async Task<PayStep> InitPayment()
        {
            // The parameters are read at call time, so they must be assigned before `Activate`
            // runs.
            var paymentParameters = PaymentParameters;

            // The service call is given no token, so this method returns null only when the
            // wrapper from `AddTask` reports cancellation.
            var currentPayStep = await AddTask(_payService.Start(paymentParameters, CancellationToken.None));

            if (currentPayStep.IsCanceled)
                return null;
            return currentPayStep.Result;
        }

        protected async void NextStep(object dataContext)
        {
            // This relies on `_initStep` having been stored by `ActivateTask`, so it should only
            // run after activation has completed.
            var newPaymentParameters = await AddTask(p => GetNextStepParams(_initStep, p));

            if (newPaymentParameters.IsCanceled || newPaymentParameters.Result == null)
                return;

            NavigationService.NavigateToViewModel<PaymentViewModel>(newPaymentParameters.Result);
        }

        protected async Task<PayParameters> GetNextStepParams(PayStep initStep, CancellationToken token)
        {
            var currentPayStep = await _payService.Next(initStep, token);

            // Cancellation is checked after the call returns, so a step that completes
            // successfully is still discarded if the token was cancelled meanwhile.
            if (currentPayStep == null || !currentPayStep.IsSuccess || token.IsCancellationRequested)
                return null;

            var newPaymentParameters = currentPayStep.Params;
            // The step's own `Params` object is changed in place rather than copied.
            newPaymentParameters.Action = PayAction.CheckOEBilling;

            return newPaymentParameters;

        }

        private async Task ActivateTask(CancellationToken t)
        {
            // The step is stored even when activation was cancelled, but `FillFields` is then
            // skipped, so the field list is not rebuilt.
            _initStep = await InitPayment();

            if (!t.IsCancellationRequested)
                FillFields(_initStep);
        }
    }
}
