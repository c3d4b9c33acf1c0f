/*
 * Fetches one XML recommended-payments response through the request manager, caches it, and serves
 * categories and providers from that cache. The response classes map the promo element, and their
 * properties raise change notification only when the value differs. LoadData fills the cache with
 * a null check repeated under a one-slot semaphore, so concurrent first callers send a single
 * request. The cache stays until Clean at User level sets it to null, after which the next call
 * loads it again.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Jaltario.Core.Interfaces;
using Jaltario.RequestManagers.Erib;
using Jaltario.Common.Models;
using System.Xml.Serialization;
using System.Linq;

namespace Jaltario.ServicePayment
{
	#region Response
	[XmlRoot("promo")]
	public class ServicesRecommendedResponce : EmptyResponse
	{
		[XmlElement("section_stat")]
		public string SectionStat { get; set; }

		/// <summary>
		/// Read from a categories wrapper element holding category children; providers below are
		/// read the same way.
		/// </summary>
		[XmlArray("categories")]
		[XmlArrayItem("category", typeof(CategoryRecommended))]
		public CategoryRecommended[] Categories { get; set; }

		[XmlArrayItem("provider", typeof(ProviderRecommended))]
		[XmlArray("providers")] 
		public ProviderRecommended[] Providers { get; set; }
	}

	public class CategoryRecommended : ModelBase
	{
		private string _id;
		[XmlElement("id")]
		public string Id
		{
			get { return _id; }
			// Ordinal comparison: assigning an equal string returns early and raises no change
			// event.
			set { if (String.Equals(_id, value, StringComparison.Ordinal)) return; _id = value; NotifyOfPropertyChange(nameof(Id)); }
		}

		private string _title;
		[XmlElement("title")]
		public string Title
		{
			get { return _title; }
			set { if (String.Equals(_title, value, StringComparison.Ordinal)) return; _title = value; NotifyOfPropertyChange(nameof(Title)); }
		}

		private string _description;
		[XmlElement("description")]
		public string Description
		{
			get { return _description; }
			set { if (String.Equals(_description, value, StringComparison.Ordinal)) return; _description = value; NotifyOfPropertyChange(nameof(Description)); }
		}

		private string _background;
		[XmlElement("background")]
		public string Background
		{
			get { return _background; }
			set { if (String.Equals(_background, value, StringComparison.Ordinal)) return; _background = value; NotifyOfPropertyChange(nameof(Background)); }
		}

		private bool _isEnabled;
		[XmlElement("enabled")]
		public bool IsEnabled
		{
			get { return _isEnabled; }
			set { if (_isEnabled == value) return; _isEnabled = value; NotifyOfPropertyChange(nameof(IsEnabled)); }
		}

		private string _sat;
		[XmlElement("cat_stat")]
		public string CatStat
		{
			get { return _sat; }
			set { if (String.Equals(_sat, value, StringComparison.Ordinal)) return; _sat = value; NotifyOfPropertyChange(nameof(CatStat)); }
		}
	}

	public class ProviderRecommended : ModelBase
	{
		private string _id;
		[XmlElement("id")]
		public string Id
		{
			get { return _id; }
			set { if (String.Equals(_id, value, StringComparison.Ordinal)) return; _id = value; NotifyOfPropertyChange(nameof(Id)); }
		}

		private string _billingId;
		[XmlElement("billingid")]
		public string BillingId
		{
			get { return _billingId; }
			set { if (String.Equals(_billingId, value, StringComparison.Ordinal)) return; _billingId = value; NotifyOfPropertyChange(nameof(BillingId)); }
		}

		private string _title;
		[XmlElement("title")]
		public string Title
		{
			get { return _title; }
			set { if (String.Equals(_title, value, StringComparison.Ordinal)) return; _title = value; NotifyOfPropertyChange(nameof(Title)); }
		}

		private string _description;
		[XmlElement("description")]
		public string Description
		{
			get { return _description; }
			set { if (String.Equals(_description, value, StringComparison.Ordinal)) return; _description = value; NotifyOfPropertyChange(nameof(Description)); }
		}

		private string _logo;
		[XmlElement("logo")]
		public string Logo
		{
			get { return _logo; }
			set { if (String.Equals(_logo, value, StringComparison.Ordinal)) return; _logo = value; NotifyOfPropertyChange(nameof(Logo)); }
		}

		private string _background;
		[XmlElement("background")]
		public string Background
		{
			get { return _background; }
			set { if (String.Equals(_background, value, StringComparison.Ordinal)) return; _background = value; NotifyOfPropertyChange(nameof(Background)); }
		}

		private string _category;
		/// <summary>
		/// Holds a category id; GetProviders matches it against the requested id.
		/// </summary>
		[XmlElement("category")]
		public string Category
		{
			get { return _category; }
			set { if (String.Equals(_category, value, StringComparison.Ordinal)) return; _category = value; NotifyOfPropertyChange(nameof(Category)); }
		}
	}
	#endregion
	public class ServicesPaymentRecommendedManager : IServicesPaymentRecommendedManager, ICleanable, IDisposable
	{
		#region Constructor
		public ServicesPaymentRecommendedManager(IEribRequestManager requestManager)
		{
			_requestManager = requestManager;
		} 
		#endregion

		/// <summary>
		/// Initial and maximum count of 1, so at most one caller runs the load at a time.
		/// </summary>
		private readonly SemaphoreSlim _getRecommendedSyncLock = new SemaphoreSlim(1, 1);
		private readonly IEribRequestManager _requestManager;
		private ServicesRecommendedResponce _data;

		#region Requests 
		private async Task<ServicesRecommendedResponce> GetRecommendedData()
		{
			var result = await _requestManager.GetRecommendedPayments<ServicesRecommendedResponce>();
			return result;
		}  
		#endregion

		private async Task LoadData()
		{
			// The outer check skips the semaphore once data is cached; the inner check stops a
			// caller that waited from requesting again after another caller has already loaded.
			if (_data == null)
			{
				await _getRecommendedSyncLock.WaitAsync();
				try
				{
					if (_data == null)
					{
						// If the request yields null, _data stays null and the next call requests
						// again.
						_data = await GetRecommendedData();
					}
				}
				finally
				{
					// Release runs even if the request throws, so later callers with no data
					// can take the semaphore.
					_getRecommendedSyncLock.Release();
				}
			}
		}

		public async Task<List<CategoryRecommended>> GetCategoriesRecommended()
		{
			await LoadData();

			// An empty list is returned when nothing is loaded or the response reports errors.
			var categories = _data != null && _data.HasErrors == false ? _data.Categories.ToList() : new List<CategoryRecommended>();
			return categories;
		}

		public async Task<CategoryRecommended> GetCategory(string categoryId)
		{
			await LoadData();
			
			// Null when no data is loaded or no category id matches.
			var category = _data?.Categories.FirstOrDefault(c => c.Id == categoryId);
			return category;
		}

		public async Task<List<ProviderRecommended>> GetProviders(string categoryId)
		{
			await LoadData();

			// Providers are returned in response order; an empty list comes back when no data is
			// loaded.
			var providers = _data?.Providers.Where(p => p.Category == categoryId).ToList() ?? new List<ProviderRecommended>();

			return providers;
		}

		
		public void Clean(CleaningState state)
		{
			if (state >= CleaningState.User)
			{
				// Dropping the reference makes the next public call reload through LoadData.
				_data = null;
			}
		}

		public void Dispose() => _getRecommendedSyncLock.Dispose();
	}
}
