/*
 * Fetches autopayment data through the request manager and keeps some of it for later calls: the
 * filtered list of regular payments and a per-id cache of detail results, while pages of execution
 * history are fetched fresh on each call. Each public entry point that caches or dispatches holds
 * its own semaphore, so concurrent callers of the same method queue up instead of sending parallel
 * requests. Every response's status is handed to the status message service before it is checked.
 * A non-zero status code makes the method return null. The payment's type picks the endpoint:
 * autoPayment uses the autopayment calls, while autoSubscription and autoTransfer share the
 * subscription calls.
 */
namespace Jaltario.AutoPayments
{
    using System;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Jaltario.Common.Models;
    using Jaltario.Common.Utils;
    using System.Collections.Generic;
    using Core;
    using Jaltario.Interfaces;
    using Jaltario.Core.Interfaces;

    public partial class AutoPaymentManager : IAutoPaymentManager, ICleanable
    {
        /// <summary>
        /// Returns the cached result for this id unless isMustUpdate is set. Otherwise it fetches
        /// by type and caches only a non-null result, so a failed fetch is retried on the next
        /// call. A type outside the three handled ones returns null and caches nothing.
        /// </summary>
        public async Task<AutoPaymentDetailsResult> GetDetailsAsync(RegularPayment autoPayment, bool isMustUpdate = false)
        {
            // The lock stays held across the network awaits, so a second caller for the same id
            // waits and then finds the first caller's cached result.
            await this._getDetailsSyncLock.WaitAsync();
            try
            {
                if (this._details.ContainsKey(autoPayment.Id) && !isMustUpdate)
                {
                    return this._details[autoPayment.Id];
                }
                AutoPaymentDetailsResult result = null;
                if (autoPayment.Type.Value == AutoPaymentType.autoPayment)
                {
                    result = await this.GetAutoPaymentDetailsAsync(autoPayment);
                }
                // The type values in these two branches don't overlap, so at most one fetch runs.
                if (autoPayment.Type.Value == AutoPaymentType.autoSubscription || autoPayment.Type.Value == AutoPaymentType.autoTransfer)
                {
                    result = await this.GetAutoSubscriptionDetailsAsync(autoPayment);
                }
                if (result != null)
                {
                    this._details[autoPayment.Id] = result;
                }
                return result;
            }
            finally
            {
                this._getDetailsSyncLock.Release();
            }
        }

        private async Task<AutoPaymentDetailsResult> GetAutoPaymentDetailsAsync(RegularPayment autoPayment)
        {
            // The status is shown before the code check, so an error message still surfaces when
            // this returns null.
            var barsResponse = await this._eribRequestManager.AutoPaymentsDetails(autoPayment.Id);

            this._statusMessageService.SetDataToShow(barsResponse.Status);

            if (barsResponse.Status.Code != 0)
            {
                return null;
            }
            
            // The product list is loaded only after a successful response, and only the header
            // builder uses it.
            var products = await this._productsManager.GetProductsAsync(false);

            return new AutoPaymentDetailsResult
            {
                Header = this.CreateAutopaymentHeader(barsResponse, products),
                Details = this.ParseAutopaymentDetails(barsResponse)
            };
        }

        private async Task<AutoPaymentDetailsResult> GetAutoSubscriptionDetailsAsync(RegularPayment autoPayment)
        {
            var barsResponse = await this._eribRequestManager.AutoSubscriptionDetails(autoPayment.Id);

            this._statusMessageService.SetDataToShow(barsResponse.Status);

            if (barsResponse.Status.Code != 0)
            {
                return null;
            }
            
            var products = await this._productsManager.GetProductsAsync(false);

            return new AutoPaymentDetailsResult
            {
                Header = this.CreateAutoSubscriptionHeader(barsResponse, products),
                Details = this.ParseAutoSubscriptionDetails(barsResponse, autoPayment.Type.Value)
            };
        }

        /// <summary>
        /// Operations are not cached. Each call requests one page starting at offset, and an
        /// unhandled type returns null.
        /// </summary>
        public async Task<List<AutoPaymentOperationViewModel>> GetOperationsAsync(RegularPayment autoPayment, int offset)
        {
            await this._getOperationsSyncLock.WaitAsync();
            try
            {
                if (autoPayment.Type.Value == AutoPaymentType.autoPayment)
                {
                    return await this.GetAutoPaymentOperationsAsync(autoPayment.Id, offset);
                }
                if (autoPayment.Type.Value == AutoPaymentType.autoSubscription || autoPayment.Type.Value == AutoPaymentType.autoTransfer)
                {
                    return await this.GetAutoSubscriptionOperationsAsync(autoPayment.Id, offset);
                }
                return null;
            }
            finally
            {
                this._getOperationsSyncLock.Release();
            }
        }

        public async Task<IEnumerable<RegularPayment>> GetAutoPaymentListAsync(bool isMustUpdate = false)
        {
            await this._getAutoPaymentListSyncLock.WaitAsync();

            try
            {
                // A failed forced refresh returns null but leaves the previous list in the field.
                // The next unforced call returns that older list.
                if (this._autoPaymentsList != null && !isMustUpdate)
                {
                    return this._autoPaymentsList;
                }
                
                var barsResponse = await this._eribRequestManager.AutoPaymentsList();

                this._statusMessageService.SetDataToShow(barsResponse.Status);

                if (barsResponse.Status.Code != 0)
                {
                    return null;
                }

                if (barsResponse.RegularPayments != null)
                {
                    // With the flag on, every type except longOffer and none is kept, which
                    // includes autoTransfer. With it off, only autoPayment and autoSubscription
                    // remain.
                    if (this._configurationManager.P2PAutoTransfer)
                    {
                        this._autoPaymentsList = barsResponse.RegularPayments.Where(x => x.Type.Value != AutoPaymentType.longOffer && x.Type.Value != AutoPaymentType.none);
                    }
                    else
                    {
                        this._autoPaymentsList =
                            barsResponse.RegularPayments.Where(
                                x =>
                                x.Type.Value == AutoPaymentType.autoPayment || x.Type.Value == AutoPaymentType.autoSubscription);
                    }

                    // Only paused payments, or those passing ActiveFullCheck, are kept. OrderBy(x
                    // => x) relies on RegularPayment's own default comparison. The stored value is
                    // a deferred query, so the filtering and sorting run again over the response
                    // array each time the list is enumerated.
                    this._autoPaymentsList = this._autoPaymentsList
                        .Where(x => x.Status.Value == AutoPaymentStatus.Paused || x.ActiveFullCheck)
                        .OrderBy(x => x);

                    // The loop trims the payment objects themselves. The trimmed text therefore
                    // persists when the deferred query is enumerated again.
                    foreach (var add in this._autoPaymentsList)
                    {
                        add.ExecutionEventDescription = add.ExecutionEventDescription?.Trim();
                    }
                }
                else
                {
                    // A successful response with no payments is cached as an empty list, so
                    // callers can tell it apart from the null returned on error.
                    this._autoPaymentsList = new List<RegularPayment>();
                }

                return this._autoPaymentsList;
            }
            finally
            {
                this._getAutoPaymentListSyncLock.Release();
            }
        }

        public async Task<List<AutoPaymentOperationViewModel>> GetAutoSubscriptionOperationsAsync(string id, int offset)
        {
            // Requests a page of 10 elements starting at offset.
            var response = await this._eribRequestManager.AbstractInfoAutoScriptions(id, 10, offset);

            this._statusMessageService.SetDataToShow(response.Status);

            // The status code is not checked here; only a missing element array produces null.
            if (response.Elements == null)
            {
                return null;
            }

            var results = new List<AutoPaymentOperationViewModel>();

            // The page is capped at 10 even if the response holds more elements.
            for (var i = 0; i < Math.Min(10, response.Elements.Length); i++)
            {
                var comission = response.Elements[i].Commission?.ToString();
                if (!string.IsNullOrEmpty(comission))
                {
                    // A non-empty commission is prefixed with a localized label, so an amount that
                    // prints as "15" becomes "<label>: 15".
                    comission = string.Format("{0}: {1}", LocalizeStrings.Get("Комиссия"), comission);
                }
                // A null or empty cause becomes an empty string, and any other cause is trimmed.
                var rejectCause = !string.IsNullOrEmpty(response.Elements[i].RejectionCause) ? response.Elements[i].RejectionCause.Trim() : string.Empty;

                var operation = new AutoPaymentOperationViewModel
                {
                    Date = this.GetDateString(response.Elements[i].Date),
                    StatusText = response.Elements[i].StatusString,
                    RejectionCause = rejectCause,
                    Sum = response.Elements[i].Amount?.ToString(),
                    Commission = comission,
                    IsFailed = response.Elements[i].Status.Value == SubscriptionGraphElementStatus.CANCELED
                };
                results.Add(operation);
            }

            return results;
        }

        public async Task<List<AutoPaymentOperationViewModel>> GetAutoPaymentOperationsAsync(string id, int offset)
        {
            // Same paging as the subscription history, but these elements carry no commission or
            // rejection cause. A FAIL status marks the entry as failed.
            var response = await this._eribRequestManager.AbstractInfoAutoPayment(id, 10, offset);

            this._statusMessageService.SetDataToShow(response.Status);
            if (response.Elements == null)
            {
                return null;
            }

            var results = new List<AutoPaymentOperationViewModel>();
            for (var i = 0; i < Math.Min(10, response.Elements.Length); i++)
            {
                var operation = new AutoPaymentOperationViewModel
                {
                    Date = this.GetDateString(response.Elements[i].Date),
                    StatusText = response.Elements[i].StatusString,
                    Sum = response.Elements[i].Amount?.ToString(),
                    IsFailed = response.Elements[i].Status.Value == GraphElementStatus.FAIL
                };
                results.Add(operation);
            }
            
            return results;
        }
    }
}
