/*
 * Declares the map contract: a settable current geo object, region and city lookups, address-hint
 * search, and queries for cash machine pins, partner categories, partners and partner offices near
 * a location.
 */
using Jaltario.Map;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Devices.Geolocation;

namespace Jaltario.Map
{
    public interface IMapManager
    {
        GeoObject CurrentGeoObject { get; set; }

        #region Cities

        Task<List<GeoObject>> GetRegionsAsync();

        Task<List<GeoObject>> GetCitiesAsync(int regionId);

        Task<List<GeoObject>> SearchCitiesAsync(string s);

        /// <summary>
        /// Возвращает результаты поиска подсказок по тексту
        /// </summary>
        Task<List<SearchResult>> GetSearchAddressResults(string searchText);

        #endregion

        /// <summary>
        /// The result packs a pin list and a double into one tuple, and the filter and count
        /// arguments are passed in as given.
        /// </summary>
        Task<System.Tuple<List<MapPushPin>, double>> Cashmachines(Geopoint geopoint, ObjType filter, int count);
        Task<List<Category>> GetCategories();
        Task<List<Category>> GetCategoriesFilter(string id);
        /// <summary>
        /// Partner queries take the location as separate latitude and longitude doubles, while
        /// Cashmachines takes a Geopoint.
        /// </summary>
        Task<List<PartnerPoint>> GetPartners(int count, double lat, double lon);
        Task<List<Partner>> GetPartner(long partnerId);
        Task<List<PartnerOffice>> GetOffice(long officeId);
        Task<List<PartnerPoint>> GetPartnersTop(int count, double lat, double lon);
        Task<List<PartnerOfficePushPinVM>> GetPartnerOfficePushPinVM(int count, double lat, double lon);
        Task<PartnerOfficePushPinVM> GetPartnerOfficePushPinVMById(long officeId);
    }
}
