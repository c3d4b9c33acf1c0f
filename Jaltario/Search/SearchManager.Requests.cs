/*
 * Sends a combined history and provider search, reports its status, filters the returned history
 * operations and provider payments, merges them into the history and provider search caches, and
 * builds the answer from those caches through LifeSearch. SearchOnlyHistory runs the history
 * search request and keeps just the history list of that answer. A response whose status is not
 * Success yields null instead of lists.
 */
using Jaltario.Common;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core;
using Jaltario.Core.Interfaces;
using Jaltario.Core.Light;
using Jaltario.Payments;
using Jaltario.Requests;
using Jaltario.ServicePayment;
using Jaltario.SideMenu;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Jaltario.Search
{
    public partial class SearchManager : ISearchManager, ICleanable
    {
        public async Task<List<HistoryOperation>> SearchOnlyHistory(string searchText)
        {
            // Lowercasing with the invariant culture gives one key for both the request and the
            // cache lookups, so "ABC" and "abc" use the same key.
            var searchKey = searchText.ToLowerInvariant();
            var search = await Search(_eribRequestManager.HistorySearch(searchKey, _appConfigurations.ShowUfsHistoryOperations), searchKey);
            // Search returns null when the status is not Success, so the null-conditional gives
            // null rather than throwing.
            return search?.Item1;
        }

        async Task<Tuple<List<HistoryOperation>, List<ServicePaymentElementViewModel>>> Search(Task<ProviderAndOperationsSearchResponse> searchRequest, string searchKey, bool isAutoPayment = false, string categoryId = "")
        {
            var search = await searchRequest;

            // The status goes to the message service before the success check, so failures are
            // shown as well.
            _statusMessageService.SetDataToShow(search.Status);
            List<HistoryOperation> historyOperations = null;
            List<ServicePaymentElementViewModel> payments = null;
            if (search.Status.Code != StatusCode.Success)
            {
                return null;
            }
            // When a category filter is given, history operations are skipped entirely; the
            // category narrows only the payments.
            if (search.Operations != null && string.IsNullOrEmpty(categoryId))
            {
                historyOperations = _historyManager.FilterOperations(search.Operations, FilterType.Repeated | FilterType.Elvizo);

                MergeToLifeSearchCache(ref _historyOperationsSearch, historyOperations.Select(x => new LifeSearchItem<HistoryOperation>(x)).ToList(),
                    searchKey, isAutoPayment);
            }
            if (search.Payments != null)
            {
                var p = search.Payments.ToList();
                if (!string.IsNullOrEmpty(categoryId))
                {
                    // Payments with no Category give a null Id and drop out whenever the category
                    // filter is non-empty.
                    p = p.Where(x => x.Category?.Id == categoryId).ToList();
                }

                payments = p.Select(x => new ServicePaymentElementViewModel(x)).ToList();

                MergeToLifeSearchCache(ref _providersSearch, payments.Select(x => new LifeSearchItem<ServicePaymentElementViewModel>(x)
                {
                    CategoryId = x.CategoryId
                }).ToList(), searchKey, isAutoPayment);
            }

            // The returned pair is built by LifeSearch from the caches just merged, not from the
            // local lists above.
            return LifeSearch(searchKey, isAutoPayment, categoryId);
        }
    }
}
