/*
 * Search over operation history only. The server search and the live search both produce history
 * operations, and GenerateSearchResult turns them into one flat list for the view, with a date
 * separator placed before each run of operations that share a calendar day. Any service payment
 * results from the live search are dropped. Selecting an operation sends an analytics event and
 * passes it to OperationHistoryNavigator.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Jaltario.Common;
using Jaltario.Common.Interfaces;
using Jaltario.Components;
using Jaltario.Components.Navigators;
using Jaltario.Core;
using Jaltario.Core.Interfaces;
using Jaltario.Payments;
using Jaltario.Search;
using Jaltario.Utils;

namespace Jaltario.ViewModels.Search
{
	[DemoMarker(false)]
    public class SearchHistoryViewModel : SearchViewModel
	{
		private readonly ISearchManager _searchManager;
		private readonly IMessageDialogService _messageDialogService;
		private readonly IStatusMessageService _statusMessageService;

		public SearchHistoryViewModel(ISearchManager searchManager, IMessageDialogService messageDialogService, IStatusMessageService statusMessageService)
			: base(messageDialogService, statusMessageService)
		{
			_searchManager = searchManager;
			_messageDialogService = messageDialogService;
			_statusMessageService = statusMessageService;
		}
        /// <summary>
        /// An emptied search has null results rather than an empty list, and the page goes back to
        /// the Normal state.
        /// </summary>
        protected override void SetupEmptySearch()
        {
            SearchText = string.Empty;
            SearchResults = null;
            PageState = SearchServisePageState.Normal;
        }
        protected override async Task<List<object>> GetServerSearchResult(string searchText)
        {
            var operationsCollection = await _searchManager.SearchOnlyHistory(searchText);
            return GenerateSearchResult(operationsCollection);
        }
        protected override List<object> GetLifeSearchResult(string searchText)
		{
			// A null tuple reaches GenerateSearchResult as null and becomes an empty list. Item2
			// is ignored.
			Tuple<List<HistoryOperation>, List<Jaltario.ServicePayment.ServicePaymentElementViewModel>> lifeSeachResult = _searchManager.LifeSearch(searchText, false, string.Empty);
			return GenerateSearchResult(lifeSeachResult?.Item1);
		}
		private List<object> GenerateSearchResult(IEnumerable<HistoryOperation> operationsCollection)
		{
			var result = new List<object>();
			// Null input gives an empty, non-null list, so callers never receive null from here.
			if(operationsCollection == null )
			{
				return result;
			}
			var previousDate = new DateTimeHolder();
			foreach (var item in operationsCollection)
			{
				// A separator is added only when the day differs from the last separator's day, so
				// unsorted input repeats separators. For example, days 5, 5, 6, 5 give sep, op,
				// op, sep, op, sep, op. The first item gets one only if its day differs from the
				// fresh holder's.
				if (previousDate?.Value.Date != item.Date.Value.Date)
				{
					// The separator takes the item's own holder object, not a copy.
					previousDate = item.Date;
					result.Add(new HistoryOperationSeparator
					{
						Date = previousDate
					});
				}
				result.Add(item);
			}
			return result;
		}

		public void ElementSelected(HistoryOperation operation)
		{
			// A null selection sends no event and does not navigate.
			if (operation == null)
			{
				return;
			}
			AnalyticsManager.WithParam("Operation Type", operation.Form.Value.ToString()).SendEvent("SearchHistory History Operation Click");
			OperationHistoryNavigator.NavigateTo(operation);
		}
	}
}
