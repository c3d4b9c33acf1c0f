/*
 * Sends map requests to the geo and partner services of the current ERIB stand, and holds the XML
 * response types the answers are read into. Every public method only builds a path and a parameter
 * dictionary. Geo or Partners then prefixes the path with the stand's matching base url and hands
 * both to the stand's SendRequest. Numbers are written in invariant form, so the query never
 * depends on the device culture.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Jaltario.Common.Models;
using Jaltario.Stands.Erib;

namespace Jaltario.Map
{
    /// <summary>
    /// Запросы геосервиса: регионы, города, банкоматы и отделения, партнёры.
    /// </summary>
    public interface IMapRequestManager
    {
        /// <summary>
        /// Each method returns the parsed XML answer of one map endpoint.
        /// </summary>
        Task<GeoObjectsResponse> GetRegionsAsync();

        Task<GeoObjectsResponse> GetCitiesAsync(int regionId);

        Task<GeoObjectsResponse> SearchCitiesAsync(string query);

        Task<CashmachineResponse> CashmachinesAsync(double latitude, double longitude, string atm, string office, string partner, int count);

        Task<PartnersResponse> GetCategoriesAsync();

        Task<PartnersResponse> GetCategoriesFilterAsync(string id);

        Task<PartnersResponse> GetPartnersAsync(int count, double lat, double lon);

        Task<PartnersResponse> GetPartnerAsync(long partnerId);

        Task<PartnersResponse> GetOfficeAsync(long officeId);

        Task<PartnersResponse> GetPartnersTopAsync(int count, double lat, double lon);
    }

    /// <summary>
    /// Geo objects go to the stand's CashpointsUrl, partners to its PartnersUrl; both answer in XML
    /// through the current ERIB stand.
    /// </summary>
    public class MapRequestManager : IMapRequestManager
    {
        private readonly IEribStandsFactory _eribStandsFactory;

        /// <summary>
        /// The stand is read on every request rather than stored, so a stand switched through the
        /// factory applies from the next call.
        /// </summary>
        private IEribStand CurrentStand
        {
            get { return _eribStandsFactory.GetCurrentStand(); }
        }

        public MapRequestManager(IEribStandsFactory eribStandsFactory)
        {
            _eribStandsFactory = eribStandsFactory;
        }

        public Task<GeoObjectsResponse> GetRegionsAsync()
        {
            // There are no query parameters, but an empty dictionary is still passed.
            return Geo<GeoObjectsResponse>("/regions", new Dictionary<string, string>());
        }

        public Task<GeoObjectsResponse> GetCitiesAsync(int regionId)
        {
            return Geo<GeoObjectsResponse>("/cities", new Dictionary<string, string> { { "region", Format(regionId) } });
        }

        public Task<GeoObjectsResponse> SearchCitiesAsync(string query)
        {
            return Geo<GeoObjectsResponse>("/cities/search", new Dictionary<string, string> { { "query", query } });
        }

        public Task<CashmachineResponse> CashmachinesAsync(double latitude, double longitude, string atm, string office, string partner, int count)
        {
            // The atm, office and partner values are passed through as given, null included.
            // Latitude and longitude use a dot as the decimal separator.
            return Geo<CashmachineResponse>("/geo-objects", new Dictionary<string, string>
            {
                { "lat", Format(latitude) },
                { "lon", Format(longitude) },
                { "atm", atm },
                { "office", office },
                { "partner", partner },
                { "count", Format(count) }
            });
        }

        public Task<PartnersResponse> GetCategoriesAsync()
        {
            return Partners("/categories", new Dictionary<string, string>());
        }

        public Task<PartnersResponse> GetCategoriesFilterAsync(string id)
        {
            return Partners("/categories/filter", new Dictionary<string, string> { { "id", id } });
        }

        public Task<PartnersResponse> GetPartnersAsync(int count, double lat, double lon)
        {
            // Points and top points send the same three parameters, built by Around.
            return Partners("/points", Around(count, lat, lon));
        }

        public Task<PartnersResponse> GetPartnerAsync(long partnerId)
        {
            // Partner and office lookups both send the numeric id under the key "id".
            return Partners("/partner", new Dictionary<string, string> { { "id", Format(partnerId) } });
        }

        public Task<PartnersResponse> GetOfficeAsync(long officeId)
        {
            return Partners("/office", new Dictionary<string, string> { { "id", Format(officeId) } });
        }

        public Task<PartnersResponse> GetPartnersTopAsync(int count, double lat, double lon)
        {
            return Partners("/points/top", Around(count, lat, lon));
        }

        /// <summary>
        /// This is generic because geo answers come as either GeoObjectsResponse or
        /// CashmachineResponse.
        /// </summary>
        private Task<T> Geo<T>(string path, Dictionary<string, string> parameters)
        {
            var stand = CurrentStand;
            // The third argument is always null for map requests.
            return stand.SendRequest<T>(stand.CashpointsUrl + path, parameters, null);
        }

        private Task<PartnersResponse> Partners(string path, Dictionary<string, string> parameters)
        {
            var stand = CurrentStand;
            return stand.SendRequest<PartnersResponse>(stand.PartnersUrl + path, parameters, null);
        }

        private static Dictionary<string, string> Around(int count, double lat, double lon)
        {
            return new Dictionary<string, string>
            {
                { "count", Format(count) },
                { "lat", Format(lat) },
                { "lon", Format(lon) }
            };
        }

        /// <summary>
        /// Counts and ids, whether int or long, are written with invariant digits.
        /// </summary>
        private static string Format(long value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The invariant culture keeps the decimal point; under a Russian culture, 55.75 would
        /// otherwise be written "55,75".
        /// </summary>
        private static string Format(double value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Ответ геосервиса со списком регионов или городов.
    /// </summary>
    [XmlRoot("response")]
    public class GeoObjectsResponse : EmptyResponse
    {
        /// <summary>
        /// The serializer fills Regions from the regions block's region items and Cities from the
        /// cities block under the same response root.
        /// </summary>
        [XmlArray("regions")]
        [XmlArrayItem("region")]
        public List<GeoObject> Regions { get; set; }

        [XmlArray("cities")]
        [XmlArrayItem("city")]
        public List<GeoObject> Cities { get; set; }
    }

    /// <summary>
    /// Ответ сервиса партнёров.
    /// </summary>
    [XmlRoot("response")]
    public class PartnersResponse : EmptyResponse
    {
        /// <summary>
        /// The data element under the response root holds the partner lists.
        /// </summary>
        [XmlElement("data")]
        public PartnersData Data { get; set; }
    }

    /// <summary>
    /// Each list maps a wrapper element to its items; for example, the partners block's partner
    /// items fill Partners.
    /// </summary>
    public class PartnersData
    {
        [XmlArray("categories")]
        [XmlArrayItem("category")]
        public List<Category> Categories { get; set; }

        [XmlArray("partnerPoints")]
        [XmlArrayItem("partnerPoint")]
        public List<PartnerPoint> PartnerPoints { get; set; }

        [XmlArray("partners")]
        [XmlArrayItem("partner")]
        public List<Partner> Partners { get; set; }

        [XmlArray("offices")]
        [XmlArrayItem("office")]
        public List<PartnerOffice> Offices { get; set; }
    }
}
