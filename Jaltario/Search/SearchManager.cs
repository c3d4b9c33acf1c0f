/*
 * Searches history operations and service providers, and keeps two in-memory caches of
 * LifeSearchItem wrappers for local searching. Search lowercases the text and passes it, with the
 * provider-search request for the selected region, to another Search overload. LifeSearch filters
 * the caches by key substring, autopayment flag, selected region and, optionally, category.
 * MergeToLifeSearchCache adds new items and appends the key and region to matching cached items,
 * relying on LifeSearchItem equality comparing only the wrapped source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jaltario.Common;
using Jaltario.Common.Configuration;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Core.Interfaces;
using Jaltario.CryptoApi;
using Jaltario.Payments;
using Jaltario.RequestManagers.Erib;
using Jaltario.ServicePayment;

namespace Jaltario.Search
{
	public partial class SearchManager : ISearchManager, ICleanable
	{
		private readonly IProfileManager _profileManager;
		private readonly IHistoryManager _historyManager;
		private readonly IAppConfigurations _appConfigurations;
		private readonly IEribRequestManager _eribRequestManager;
		private readonly IStatusMessageService _statusMessageService;
		private List<LifeSearchItem<HistoryOperation>> _historyOperationsSearch;
		private List<LifeSearchItem<ServicePaymentElementViewModel>> _providersSearch;

		public SearchManager(IProfileManager profileManager, IHistoryManager historyManager,
			IAppConfigurations appConfigurations, IEribRequestManager eribRequestManager,
			IStatusMessageService statusMessageService)
		{
			_profileManager = profileManager;
			_historyManager = historyManager;
			_appConfigurations = appConfigurations;
			_eribRequestManager = eribRequestManager;
			_statusMessageService = statusMessageService;
			_historyOperationsSearch = new List<LifeSearchItem<HistoryOperation>>();
			_providersSearch = new List<LifeSearchItem<ServicePaymentElementViewModel>>();
		}

		public Task<Tuple<List<HistoryOperation>, List<ServicePaymentElementViewModel>>> Search(string searchText,
			bool isAutoPayment, string categoryId)
		{
			var searchKey = searchText.ToLowerInvariant();
			return Search(
				_eribRequestManager.ProviderServicesSearch(searchKey, _profileManager.SelectedRegion.Id, isAutoPayment,
					_appConfigurations.ShowUfsHistoryOperations), searchKey, isAutoPayment, categoryId);
		}

		public Tuple<List<HistoryOperation>, List<ServicePaymentElementViewModel>> LifeSearch(string searchKey,
			bool isAutoPayment, string categoryId)
		{
			// Inverted so that `x.IsAutopayment | autoPaymentFlag` passes every item for a normal
			// search and only autopayment items when isAutoPayment is true; `|` binds tighter than
			// `&&`, so it forms one condition.
			var autoPaymentFlag = !isAutoPayment;
			var searchHistoryResult = new List<HistoryOperation>();
			List<ServicePaymentElementViewModel> searchProvidersResult;
			if (string.IsNullOrEmpty(categoryId))
			{
				// History is searched only when no category is given, newest date first; with a
				// category the history result stays an empty list.
				searchHistoryResult = _historyOperationsSearch
					.Where(x => x.SearchKey.Contains(searchKey) && x.IsAutopayment | autoPaymentFlag)
					.Select(x => x.Source).OrderByDescending(x => x.Date.Value).ToList();
				// SearchKey and RegionId hold §-joined lists; Contains matches SearchKey substrings, so key
				// "ga" matches an item stored under "gas", while region ids are split and matched whole.
				searchProvidersResult = _providersSearch.Where(x => x.SearchKey.Contains(searchKey) && x.IsAutopayment |
					autoPaymentFlag && x.RegionId.Split('§').Contains(_profileManager.SelectedRegion.Id)).Select(x => x.Source).ToList();
			}
			else
			{
				searchProvidersResult = _providersSearch.Where(x => x.SearchKey.Contains(searchKey) &&
					x.CategoryId == categoryId && x.IsAutopayment | autoPaymentFlag
					&& x.RegionId.Split('§').Contains(_profileManager.SelectedRegion.Id)).Select(x => x.Source).ToList();
			}
			return new Tuple<List<HistoryOperation>, List<ServicePaymentElementViewModel>>(searchHistoryResult,
				searchProvidersResult);
		}

		/// <summary>
		/// The ref parameter lets the caller's cache field be replaced by the merged list.
		/// </summary>
		private void MergeToLifeSearchCache<T>(ref List<LifeSearchItem<T>> cacheList, List<LifeSearchItem<T>> newItems,
			string searchKey, bool isAutoPayment) where T : IScannableModel
		{
			// Union uses LifeSearchItem equality, so a new item whose source is already cached is
			// dropped and the cached instance is kept.
			cacheList = cacheList.Union(newItems).ToList();
			// Evaluated lazily in the loop over the merged list, so it yields every item equal to
			// a new one, including the new items just added. Example: cache [A with key "gas"],
			// new [A', B], key "water": A's key becomes "gas§water", and B gets "§water" appended.
			var intersectItems = cacheList.Intersect(newItems);
			foreach (var intersectItem in intersectItems)
			{
				intersectItem.SearchKey += $"§{searchKey}";
				intersectItem.IsAutopayment |= isAutoPayment;
				intersectItem.RegionId += $"§{_profileManager.SelectedRegion.Id}";
			}
		}

		public void Clean(CleaningState state)
		{
			// Thresholds use enum order; a state at or above both levels clears both caches.
			if (state >= CleaningState.Session)
			{
				_historyOperationsSearch.Clear();
			}
			if (state >= CleaningState.User)
			{
				_providersSearch.Clear();
			}
		}
	}

	/// <summary>
	/// Wraps a searchable model with the search keys, category, autopayment flag and regions it was
	/// found under.
	/// </summary>
	public class LifeSearchItem<T> : IScannableModel where T : IScannableModel
	{
		public readonly T Source;
		public string SearchKey;
		public string CategoryId;
		public bool IsAutopayment;
		public string RegionId;

		public LifeSearchItem(T source)
		{
			Source = source;
		}

		/// <summary>
		/// Only Source decides equality, and GetHashCode matches it, so the merge logic treats
		/// wrappers of the same source as one item whatever their keys.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is LifeSearchItem<T>)
			{
				return Source.Equals((obj as LifeSearchItem<T>).Source);
			}
			return false;
		}

		public override int GetHashCode()
		{
			return Source.GetHashCode();
		}

		/// <summary>
		/// Uses the accumulated search keys once any are set, otherwise the source's own value.
		/// </summary>
		public string GetScannableValue()
		{
			return SearchKey ?? Source.GetScannableValue();
		}
	}
}
