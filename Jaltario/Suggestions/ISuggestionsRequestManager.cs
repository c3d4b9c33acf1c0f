/*
 * Every lookup takes the service url as its first argument, so the caller supplies the endpoint on
 * each call.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jaltario.Suggestions
{
	/// <summary>
	/// Представляет собой интерфейс поиска конкретной подсказки в рамках заранее определенной области:
	/// почта, город
	/// </summary>
	public interface ISuggestionsRequestManager
	{
		Task<List<string>> FindEmailAsync(string url, string query, int count);

		Task<List<string>> FindCountryAsync(string url, string query, int count);

		/// <summary>
		/// City, street and house lookups return Suggestion items, and the street and house lookups
		/// are narrowed by a kladrId string.
		/// </summary>
		Task<List<Suggestion>> KladrFindCityAsync(string url, string query, int count);

		Task<List<Suggestion>> KladrFindStreetAsync(string url, string query, string kladrId, int count);

		Task<List<Suggestion>> KladrFindHouseAsync(string url, string query, string kladrId, int count);

		/// <summary>
		/// Region and district searches take no count argument, and district searches are scoped by
		/// a code.
		/// </summary>
		Task<List<TerritorialItem>> SearchRegionsAsync(string url, string query);

		Task<List<TerritorialItem>> SearchDistrictsAsync(string url, string query, string code);
	}
}
