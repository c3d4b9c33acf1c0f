/*
 * Runs suggestion and address lookups by POSTing anonymous payloads to caller-supplied URLs
 * through the base class, then unwrapping a list from the UfsContainer body. Email and country
 * lookups call Post, while KLADR, region and district lookups call AuthPost.
 */
namespace Jaltario.Suggestions
{
	using System.Collections.Generic;
	using System.Threading.Tasks;
	using RequestManagers.Ufs;
	using Stands.Ufs;
	using Fraud;
	using Core;

	public class SuggestionsRequestManager : UfsRequestManagerBase, ISuggestionsRequestManager
	{
		public SuggestionsRequestManager(IUfsStandsFactory ufsStandsFactory, IUfsAuthService ufsAuthService, IFraudManager fraudManager, IAppInfo appInfo) : base(ufsStandsFactory, ufsAuthService, fraudManager, appInfo)
		{
		}

		public async Task<List<string>> FindEmailAsync(string url, string query, int count)
		{
			var result = await Post<UfsContainer<EmailResponse>>(url, new { query = query, count = count });
			// The null-conditional chain returns null instead of throwing when the response or its
			// Body is missing, so callers must handle null as well as empty lists.
			return result?.Body?.Suggestions;
		}

		public async Task<List<string>> FindCountryAsync(string url, string query, int count)
		{
			var result = await Post<UfsContainer<CountriesResponse>>(url, new { query = query, count = count });
			return result?.Body?.Suggestions;
		}

		public Task<List<Suggestion>> KladrFindCityAsync(string url, string query, int count)
		{
			// The type value picks the KLADR level. The city, street and house methods differ only
			// in this value and in whether kladrId is sent.
			var dto = new { type = "city", query = query, count = count };

			return KladrRequest(url, dto);
		}

		public Task<List<Suggestion>> KladrFindStreetAsync(string url, string query, string kladrId, int count)
		{
			var dto = new { type = "street", query = query, kladrId = kladrId, count = count };

			return KladrRequest(url, dto);
		}

		public Task<List<Suggestion>> KladrFindHouseAsync(string url, string query, string kladrId, int count)
		{
			var dto = new { type = "house", query = query, kladrId = kladrId, count = count };

			return KladrRequest(url, dto);
		}

		/// <summary>
		/// All three KLADR methods share this helper, so they all go through AuthPost and unwrap
		/// Body.Suggestions the same way.
		/// </summary>
		private async Task<List<Suggestion>> KladrRequest(string url, object content)
		{
			var result = await AuthPost<UfsContainer<KladrResponse>>(url, content);
			return result?.Body?.Suggestions;
		}

		public async Task<List<TerritorialItem>> SearchRegionsAsync(string url, string query)
		{
			var dto = new
			{
				query = query,
			};

			var result = await AuthPost<UfsContainer<RegionsResponse>>(url, dto);
			return result?.Body?.Regions;
		}

		/// <summary>
		/// Unlike the region search, which sends only query, this payload adds code next to query.
		/// </summary>
		public async Task<List<TerritorialItem>> SearchDistrictsAsync(string url, string query, string code)
		{
			var dto = new
			{
				query = query,
				code = code
			};

			var result = await AuthPost<UfsContainer<DistrictsResponse>>(url, dto);
			return result?.Body?.Districts;
		}
	}
}
