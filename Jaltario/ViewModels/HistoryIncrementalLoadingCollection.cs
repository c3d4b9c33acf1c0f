/*
 * Feeds a history list page by page from IHistoryManager, putting a date separator before each new
 * calendar day and a null placeholder at the head. With no filter, the list control pulls pages
 * through LoadMoreItemsAsync. Once a filter is chosen, those pulls return zero items, and pages
 * come only from the load-more button and from the reset that ClickFilter triggers through Clear.
 * Every load runs one at a time behind a semaphore. Clearing cancels the current token and
 * restarts paging at page one, so a load begun before the clear is told to drop its page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Data;
using Jaltario.Common;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core;
using Jaltario.Core.Extensions;
using Jaltario.Payments;

namespace Jaltario.ViewModels
{
    public class HistoryIncrementalLoadingCollection : ObservableCollection<IHistoryListItem>, ISupportIncrementalLoading
    {
        private readonly IHistoryManager _historyManager;
        private readonly IAnalyticsManager _analyticsManager;

        /// <summary>
        /// Shared zero-count result, returned whenever a call adds nothing to the collection.
        /// </summary>
        private readonly LoadMoreItemsResult _emptyLoadResult = new LoadMoreItemsResult {Count = 0};
        /// <summary>
        /// One slot, so only one load runs at a time and _currentPage stays in step with the
        /// manager's own paging.
        /// </summary>
        private readonly SemaphoreSlim _getHistorySyncLock = new SemaphoreSlim(1, 1);

        private bool _hasMoreItems;
        /// <summary>
        /// Pages requested since the last clear. At 0, the next load asks for the first page; any
        /// higher value asks for more.
        /// </summary>
        private int _currentPage;
        /// <summary>
        /// Date of the last separator added. It is kept across pages so that a page continuing the
        /// same day adds no repeated separator.
        /// </summary>
        private DateTimeHolder _lastDate;
        private FilterType _selectedFilterType;
        /// <summary>
        /// Replaced on every clear. Each load captures the token that is current when it starts.
        /// </summary>
        private CancellationTokenSource _tokenSource;
        private bool _filterDrasarenOnlineChecked;
        private bool _filterServicesChecked;
        private bool _filterCashChecked;
        private bool _isFilterVisible;
        private bool _isLoading;

        public HistoryIncrementalLoadingCollection(IHistoryManager historyManager, IAnalyticsManager analyticsManager, bool isFilterVisible)
        {
            _historyManager = historyManager;
            _analyticsManager = analyticsManager;

            IsFilterVisible = isFilterVisible;

            // for buttons background color
            Add(null);
            _hasMoreItems = true;
            _tokenSource = new CancellationTokenSource();
            _lastDate = new DateTimeHolder();
        }

        public event EventHandler<bool> LoadingChanged;

        public bool HasMoreItems => _hasMoreItems;

        #region Filter

        public bool IsFilterVisible
        {
            get { return _isFilterVisible; }
            set
            {
                if (_isFilterVisible == value)
                    return;
                _isFilterVisible = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(FilterPanelVisiblility)));
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsFilterVisible)));
            }
        }

        public Visibility FilterPanelVisiblility => IsFilterVisible ? Visibility.Visible : Visibility.Collapsed;

        public bool FilterDrasarenOnlineChecked
        {
            get { return _filterDrasarenOnlineChecked; }
            set
            {
                if (_filterDrasarenOnlineChecked == value)
                    return;
                _filterDrasarenOnlineChecked = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsSomeFilterChecked)));
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(LoadMoreButtonVisibility)));
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(EmptyOperationsMessageVisibility)));
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(FilterDrasarenOnlineChecked)));
            }
        }

        public bool FilterServicesChecked
        {
            get { return _filterServicesChecked; }
            set
            {
                if (_filterServicesChecked == value)
                    return;
                _filterServicesChecked = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsSomeFilterChecked)));
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(LoadMoreButtonVisibility)));
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(EmptyOperationsMessageVisibility)));
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(FilterServicesChecked)));
            }
        }

        public bool FilterCashChecked
        {
            get { return _filterCashChecked; }
            set
            {
                if (_filterCashChecked == value)
                    return;
                _filterCashChecked = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsSomeFilterChecked)));
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(LoadMoreButtonVisibility)));
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(EmptyOperationsMessageVisibility)));
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(FilterCashChecked)));
            }
        }

        private bool IsSomeFilterChecked => FilterDrasarenOnlineChecked || FilterServicesChecked || FilterCashChecked;

        /// <summary>
        /// Any selected filter turns off automatic loading in LoadMoreItemsAsync and makes a
        /// collection reset start a load.
        /// </summary>
        private bool IsAutoLoadBlocking => _selectedFilterType != FilterType.None;

        public Visibility LoadMoreButtonVisibility =>
            IsSomeFilterChecked && HasMoreItems && !IsLoading ? Visibility.Visible : Visibility.Collapsed;

        //Свойства IsLoading добавлено для того чтоб у агента скрывать элемент прелоадер который
        // появляется при инкриментальнов подгрузке истороии операции.
        //Когда значение равно true показывает элемент когда false скрывает.
        //Подробнее(Модуль История Агент)
        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                if (_isLoading == value)
                    return;
                _isLoading = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(LoadMoreButtonVisibility)));
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsLoading)));
            }
        }

        /// <summary>
        /// The null placeholder is ignored. With a filter selected, no real items and no more
        /// pages, the message shows.
        /// </summary>
        public Visibility EmptyOperationsMessageVisibility =>
            IsSomeFilterChecked && this.Where(item => item != null).IsEmpty() && !HasMoreItems ?
                Visibility.Visible :
                    Visibility.Collapsed;

        /// <summary>
        /// Choosing the filter that is already selected resets it to None. For example, with Cash
        /// selected, clicking Cash clears all three checks, while clicking Services checks only
        /// Services.
        /// </summary>
        public void ClickFilter(FilterType filterType)
        {
            _selectedFilterType = _selectedFilterType != filterType ? filterType : FilterType.None;

            FilterDrasarenOnlineChecked = _selectedFilterType == FilterType.DrasarenOnline;
            FilterServicesChecked = _selectedFilterType == FilterType.Services;
            FilterCashChecked = _selectedFilterType == FilterType.Cash;

            _analyticsManager
                .WithParam("Type", _selectedFilterType.ToString())
                .SendEvent("History Filter Click");

            Clear();
        }

        #endregion

        protected override void ClearItems()
        {
            // Cancelling first marks any load still holding the old token, so its fetched page is
            // not added after the list restarts.
            _tokenSource.Cancel();
            _tokenSource = new CancellationTokenSource();

            _currentPage = 0;
            _hasMoreItems = true;
            _lastDate = new DateTimeHolder();

            // This raises a Reset. When a filter is selected, OnCollectionChanged turns it into a
            // load that reads the new token and page 0 set above.
            base.ClearItems();

            // for buttons background color
            Add(null);
        }

        protected override void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);

            // With no filter, nothing starts here, and loading is left to LoadMoreItemsAsync.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset && IsAutoLoadBlocking)
            {
                LoadMoreButtonClick();
            }
        }

        public IAsyncOperation<LoadMoreItemsResult> LoadMoreItemsAsync(uint count)
        {
            // A zero count is returned while a filter is selected, so that the button is the only
            // thing that advances the pages.
            return
                IsAutoLoadBlocking ?
                    Task.Run(() => _emptyLoadResult).AsAsyncOperation() :
                        LoadHistoryAsync(Window.Current.Dispatcher, _tokenSource.Token).AsAsyncOperation();
        }

        private async Task<LoadMoreItemsResult> LoadHistoryAsync(CoreDispatcher dipatcher, CancellationToken token)
        {
            await _getHistorySyncLock.WaitAsync();
            try
            {
                IsLoading = true;
                LoadingChanged?.Invoke(this, true);
                var historyOperations = await LoadHistoryOperation();
                // This is updated even for an empty or cancelled page, and it raises no
                // notification. LoadMoreButtonClick raises the dependent ones.
                _hasMoreItems = _historyManager.CanLoadMore();
                // The page counter has already advanced by this point, even when the page is
                // dropped.
                if (historyOperations.IsEmpty() || token.IsCancellationRequested)
                    return _emptyLoadResult;

                // Items are added on the dispatcher passed in, because the collection raises
                // change events to the bound list.
                await dipatcher.RunAsync(CoreDispatcherPriority.Normal, () => AddItems(historyOperations));
                return new LoadMoreItemsResult {Count = (uint) historyOperations.Count};
            }
            finally
            {
                // Runs even if the fetch throws, so the loading flags are cleared and the
                // semaphore is always released.
                LoadingChanged?.Invoke(this, false);
                IsLoading = false;
                _getHistorySyncLock.Release();
            }
        }

        private async Task<List<HistoryOperation>> LoadHistoryOperation()
        {
            // After a clear, 0 becomes 1 and the filtered first page is requested. Later calls
            // give 2, 3 and so on, and use GetMoreHistoryAsync.
            _currentPage++;
            var historyOperations = _currentPage == 1 ?
                await _historyManager.GetHistoryAsync(false, false, _selectedFilterType) :
                    await _historyManager.GetMoreHistoryAsync(_selectedFilterType);

            _analyticsManager
                .WithParam("Page", _currentPage.ToString())
                .WithParam("Filter", _selectedFilterType.ToString())
                .SendEvent("History Page Loaded");

            return historyOperations;
        }

        //Метод AddItems Добавляет данный в colection для UI отображения в больших объемах.
        //После каждого листания данные доподгружается
        private void AddItems(IEnumerable<HistoryOperation> operationsCollection)
        {
            foreach (var historyOperation in operationsCollection)
            {
                // Separators are compared by calendar day only. Operations dated the 5th, the 5th
                // and then the 4th give a separator for the 5th, two operations, a separator for
                // the 4th and one operation.
                if (_lastDate?.Value.Date != historyOperation.Date.Value.Date)
                {
                    _lastDate = historyOperation.Date;
                    Add(new HistoryOperationSeparator { Date = _lastDate});
                }
                Add(historyOperation);
            }
        }

        /// <summary>
        /// The notifications after the load are needed because the load changes _hasMoreItems and
        /// the item count without raising them itself.
        /// </summary>
        public async void LoadMoreButtonClick()
        {
            _analyticsManager
                .WithParam("Page", _currentPage.ToString())
                .WithParam("Filter", _selectedFilterType.ToString())
                .SendEvent("History LoadMore Click");

            await LoadHistoryAsync(Window.Current.Dispatcher, _tokenSource.Token);
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(LoadMoreButtonVisibility)));
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(EmptyOperationsMessageVisibility)));
        }
    }
}
