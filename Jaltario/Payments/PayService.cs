/*
 * Drives a multi-step payment flow. Start creates and initialises the first step from the payment
 * parameters. Next, Edit and Confirm each build a new step through PayStep.GetStep and run it
 * asynchronously, and they add it to a shared step list only when it succeeds and the token was
 * not cancelled. Params and _steps are set in Start, so Start must be called before the other
 * methods. Each recorded step sends an analytics event tagged with a payment type name, and a
 * successful Confirm also triggers cleanup.
 */
namespace Jaltario.Payments
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    using Jaltario.Common.Models;
    using Jaltario.Common.Utils;
    using Payments.Steps;
    using Jaltario.Common;
    using Jaltario.Core.Interfaces;

    public class PayService: IPayService
    {
        private readonly ICleaningManager _cleaningManager;
        private readonly IAnalyticsManager _analyticsManager;

        /// <summary>
        /// Replaced on every Start call and passed to all later steps; Edit adds custom parameters
        /// to this same object, so they stay in effect for the steps that follow.
        /// </summary>
        public PayParameters Params;

        /// <summary>
        /// History of the current flow's steps; the last entry is what GetLastStep returns.
        /// </summary>
        private List<PayStep> _steps;

        public PayService(ICleaningManager cleaningManager, IAnalyticsManager analyticsManager)
        {
            _cleaningManager = cleaningManager;
            _analyticsManager = analyticsManager;
        }

        public async Task<PayStep> Start(
            PayParameters param, CancellationToken token = default(CancellationToken))
        {
            // Starting over discards any earlier steps, so GetLastStep only reflects the current
            // flow.
            _steps = new List<PayStep>();
            Params = param;

            var step = PayStep.GetStep(param.PaymentType, param);
            await step.InitAsync();

            if (step.IsSuccess)
            {
                SendPaymentEvent(_analyticsManager, Params.PaymentType, step, "Init Show");
            }

            // Unlike the other methods, the initial step is recorded even if initialisation
            // failed.
            _steps.Add(step);
            return step;
        }

        public async Task<PayStep> Next(
            PayStep step, CancellationToken token = default(CancellationToken))
        {
            var newStep = PayStep.GetStep(step, Params);
            await newStep.NextAsync(token);

            // On failure or cancellation the previous step is returned and nothing is recorded, so
            // the caller stays on the current step.
            if (!newStep.IsSuccess || token.IsCancellationRequested)
            {
                return step;
            }
            
            if (newStep.IsSuccess)
            {
                // Step is the index of the last recorded step before this one is added; right
                // after Start the list holds one step, so the value is "0".
                var analyticsEventManager = _analyticsManager.WithParam("Step", (this._steps.Count - 1).ToString());
                SendPaymentEvent(analyticsEventManager, Params.PaymentType, newStep, "Next Show");
            }

            _steps.Add(newStep);
            return newStep;
        }

        public async Task<PayStep> Edit(
            PayStep step, CancellationToken token = default(CancellationToken))
        {
            // The edit step gets the document id and transaction token of the step being edited
            // through Params, so that step's ResultResponse and its Document must be set.
            Params.AddCustomParameter(new EditParams
            {
                DocumentId = step.ResultResponse.Document.Id,
                Token = step.ResultResponse.TransactionToken
            });

            // The step type is fixed to EditPayment, but the analytics event below still reports
            // Params.PaymentType.
            var newStep = PayStep.GetStep(PaymentFormType.EditPayment, Params);
            await newStep.InitAsync();

            if (!newStep.IsSuccess || token.IsCancellationRequested)
            {
                return step;
            }

            if (newStep.IsSuccess)
            {
                SendPaymentEvent(_analyticsManager, Params.PaymentType, newStep, "Edit Show");
            }

            _steps.Add(newStep);
            return newStep;
        }

        public async Task<PayStep> Confirm(
            PayStep step, CancellationToken token = default(CancellationToken))
        {
            var newStep = PayStep.GetStep(step, Params);
            await newStep.ConfirmAsync(token);

            // A successful confirmation is recorded and followed by cleanup for the finished
            // business method.
            if (newStep.IsSuccess && !token.IsCancellationRequested)
            {
                SendPaymentEvent(_analyticsManager, Params.PaymentType, newStep, "Confirm Show");
                this._steps.Add(newStep);
                this._cleaningManager.Clean(CleaningState.BusinessMethodFinish);
            }

            // Unlike Next and Edit, the new step is returned even when it failed or was cancelled,
            // so callers must check its IsSuccess.
            return newStep;
        }

        public PayStep GetLastStep()
        {
            // The null-conditional check returns null both before Start has run and when the list
            // is empty.
            if (this._steps?.Count > 0)
            {
                return this._steps.Last();
            }

            return null;
        }

        private void SendPaymentEvent(IAnalyticsEventManager analyticsEventManager, PaymentFormType type, PayStep step, string action)
        {
            // For example, the action "Next Show" gives the event title "Payment Next Show".
            var title = $"Payment {action}";
            var paymentType = GetAnalyticsTypeName(Params, type);
            var eventAnalyticsManager = analyticsEventManager.WithParam("Type", paymentType);
            // Each WithParam result is reassigned, so the step's own parameters accumulate on top
            // of Type.
            foreach (var stepPair in step.GetAnalyticParameters())
            {
                eventAnalyticsManager = eventAnalyticsManager.WithParam(stepPair.Key, stepPair.Value);
            }

            eventAnalyticsManager.SendEvent(title);
        }

        private string GetAnalyticsTypeName(PayParameters param, PaymentFormType type)
        {
            // An explicit analytics name wins; otherwise a pre-selected source or target resource
            // marks the flow as started from a product.
            if (!string.IsNullOrEmpty(param.TypeAnalyticsName))
            {
                return param.TypeAnalyticsName;
            }

            // Null parts interpolate as empty text, so this is true when either resource is set.
            if (!string.IsNullOrEmpty($"{param.FieldPrepareParameters.PreSelectedFromResource}{param.FieldPrepareParameters.PreSelectedToResource}"))
            {
                return $"{type} FromProduct";
            }

            return type.ToString();
        }
    }
}
