/*
 * Loads payment history page by page through the request manager and keeps the loaded operations
 * in a shared cache; both public entry points hold one async lock while they work. GetHistoryAsync
 * resets paging and reloads page zero when nothing is cached or an update is forced.
 * GetHistoryFirstPageAsync requests the page at the current page number, which LoadHistoryAsync
 * advances after each full page. LoadHistoryAsync appends every page it gets to the cache and
 * clears the can-load-more flag after a short page, after which it returns an empty list without
 * requesting.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Jaltario.Common.Services.Interfaces;
using Jaltario.Common.Utils;
using Jaltario.Core.Extensions;
using Jaltario.Core.Interfaces;
using Jaltario.Core.Utils;
using Jaltario.Payments;
using Jaltario.RequestManagers.Erib;

namespace Jaltario.Common.Managers
{
    public partial class HistoryManager : IHistoryManager, ICleanable
    {
        public async Task<List<HistoryOperation>> GetHistoryAsync(bool isMustUpdate, bool isFromNextBestAction, FilterType? filterType)
        {
            // The lock stops a reset in one call from interleaving with a page load in another,
            // since both change the page number, the flag and the cache.
            await _getHistorySyncLock.WaitAsync();

            try
            {
                var historyOperations = _historyOperations;
                if (historyOperations == null || isMustUpdate)
                {
                    _canLoadMore = true;

                    _pageNumber = 0;
                    // Clearing the cache makes LoadHistoryAsync store the first page as a new list
                    // instead of appending it to the old operations.
                    _historyOperations = null;
                    historyOperations = await LoadHistoryAsync(_pageNumber, isFromNextBestAction);
                }

                return _historyFilterService.ApplyFilter(historyOperations, filterType ?? FilterType.None);
            }
            finally
            {
                _getHistorySyncLock.Release();
            }
        }

        public async Task<List<HistoryOperation>> GetHistoryFirstPageAsync(bool isMustUpdate, FilterType? filterType)
        {
            await _getHistorySyncLock.WaitAsync();
            try
            {
                // Once paging has ended, the cached operations are filtered instead of sending
                // another request.
                if (!_canLoadMore)
                {
                    return _historyFilterService.ApplyFilter(_historyOperations, filterType ?? FilterType.None);
                }
                var operations = await LoadHistoryAsync(_pageNumber);
                // A null result from the filter becomes an empty list here.
                return _historyFilterService.ApplyFilter(operations, filterType ?? FilterType.None) ?? new List<HistoryOperation>();
            }
            finally
            {
                _getHistorySyncLock.Release();
            }
        }


        private async Task<List<HistoryOperation>> LoadHistoryAsync(int page, bool isFromNextBestAction = false)
        {
            if (!_canLoadMore)
            {
                return new List<HistoryOperation>();
            }

            // Requests the last two years, dates as dd.MM.yyyy, at an offset of page times page
            // size; with page size 20, page 2 skips 40 operations.
            PaymentsListResponse response = await _eribRequestManager.PaymentsList(
                DateTime.Now.AddYears(-2).ToString("dd.MM.yyyy"),
                DateTime.Now.ToString("dd.MM.yyyy"),
                _pageOperationCount,
                page * _pageOperationCount,
                _appConfigurations.ShowUfsHistoryOperations, 
                isFromNextBestAction);
	
	        // A non-zero status is passed on for display, but the operations are still processed.
	        if (response.Status.Code != 0)
	        {
	            _statusMessageService.SetDataToShow(response.Status);
	        }

            if (response.Operations != null)
            {
                //Устанавливаем флаг "можно загружать еще" в зависимости от того, сколько операций было получено от METOD.
                if (response.Operations.Length == _pageOperationCount)
                {
                    // A full page means more may follow, so the next load uses the next offset; a
                    // short page keeps the page number and ends paging.
                    _pageNumber++;
                }
                else
                {
                    _canLoadMore = false;
                }

                List<HistoryOperation> operations = PrepareOperations(response.Operations);

                // The whole cache grows with each page, while the caller gets only this page.
                if (_historyOperations == null)
                {
                    _historyOperations = operations;
                }
                else
                {
                    _historyOperations.AddRange(operations);
                }

                return operations;
            }

            //Устанавливаем флаг "нельзя загружать еще" если не пришло ни одной операции.
            if (response.Operations.IsEmpty())
            {
                _canLoadMore = false;
            }

            return new List<HistoryOperation>();
        }
    }
}
