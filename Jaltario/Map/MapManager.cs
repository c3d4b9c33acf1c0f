/*
 * Wraps the map request manager and turns its responses into sorted lists, map pins and view
 * models for the map screens. The region, city and cash-machine calls pass the response status to
 * the status message service and return null or an empty result on a non-zero code. The category,
 * partner and office calls skip the status service and return an empty list when the data is
 * missing. GetPartners stores its last successful result, and both partner view-model builders
 * work on top of GetPartners and GetOffice. Address search sends the selected city name plus the
 * typed text to an external geocoding service.
 */
using Jaltario.Map;
using Jaltario.Model;
using Jaltario.RequestManagers.Erib;
using Jaltario.Interfaces;
using Jaltario.Common.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Windows.Devices.Geolocation;
using Jaltario.Common.Extensions;
using System.Globalization;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Configuration;
using Jaltario.Common.Models;

namespace Jaltario.Map
{
    public class MapManager : IMapManager
    {
        private readonly IStatusMessageService _statusMessageService;
        private readonly IAppSettings _appSettings;
        private readonly IMapRequestManager _mapRequestManager;
        /// <summary>
        /// Lets only one GetPartners call run at a time, so the cache check, the request and the
        /// cache update cannot interleave between callers.
        /// </summary>
        private readonly System.Threading.SemaphoreSlim _getPartnersSyncLock = new System.Threading.SemaphoreSlim(1, 1);
        /// <summary>
        /// Parameters and result of the last GetPartners request that returned data; null until
        /// such a request has completed.
        /// </summary>
        private PartnersLastQuery _lastPartners;
        /// <summary>
        /// Supplies the city name that GetSearchAddressResults puts in front of the search text, so
        /// it must be set before an address search.
        /// </summary>
        public GeoObject CurrentGeoObject { get; set; }

        public MapManager(IStatusMessageService statusMessageService, IMapRequestManager mapRequestManager, IAppSettings appSettings)
        {
            _statusMessageService = statusMessageService;
            _mapRequestManager = mapRequestManager;
            _appSettings = appSettings;
        }

        /// <summary>
        /// Returns null when the status code is non-zero or no regions came back; otherwise it
        /// returns the list sorted by name.
        /// </summary>
        public async Task<List<GeoObject>> GetRegionsAsync()
        {
            var response = await _mapRequestManager.GetRegionsAsync();
            //если ошибка на сервере
            if (response.Status == null) response.Status = new Status();
            _statusMessageService.SetDataToShow(response.Status);
            if (response.Status.Code != 0 || response.Regions == null)
                return null;

            //сортируем результат в алфавитном порядке
            var result = response.Regions.OrderBy(x => x.Name).ToList();
            //добавляем москву и спб в начало списка
            result.Insert(0, new GeoObject { Id = 1, Name = LocalizeStrings.Get("Москва"), Coordinate = new Coordinate { Latitude = 55.743224, Longitude = 37.609433 } });
            // Both fixed entries are inserted after sorting, so they stay at positions 0 and 1
            // whatever their names are.
            result.Insert(1, new GeoObject { Id = 2, Name = LocalizeStrings.Get("Санкт-Петербург"), Coordinate = new Coordinate { Latitude = 59.926591, Longitude = 30.343369 } });

            return result;
        }

        /// <summary>
        /// Follows the same status and null rules as GetRegionsAsync but adds no fixed entries.
        /// </summary>
        public async Task<List<GeoObject>> GetCitiesAsync(int regionId)
        {
            var response = await _mapRequestManager.GetCitiesAsync(regionId);
            //если ошибка на сервере
            if (response.Status == null) response.Status = new Status();
            _statusMessageService.SetDataToShow(response.Status);
            if (response.Status.Code != 0 || response.Cities == null)
                return null;

            //сортируем результат в алфавитном порядке
            return response.Cities.OrderBy(x => x.Name).ToList();
        }

        /// <summary>
        /// Same flow as GetCitiesAsync, but the server matches cities by the given text instead of
        /// a region id.
        /// </summary>
        public async Task<List<GeoObject>> SearchCitiesAsync(string s)
        {
            var response = await _mapRequestManager.SearchCitiesAsync(s);
            //если ошибка на сервере
            if (response.Status == null) response.Status = new Status();
            _statusMessageService.SetDataToShow(response.Status);
            if (response.Status.Code != 0 || response.Cities == null)
                return null;

            //сортируем результат в алфавитном порядке
            return response.Cities.OrderBy(x => x.Name).ToList();
        }

        public async Task<List<SearchResult>> GetSearchAddressResults(string searchText)
        {
            var result = new List<SearchResult>();

            // The query text is the city name, a comma, then the search text, escaped for the URL.
            // For example "Kazan" and "Lenina 5" become the escaped form of "Kazan, Lenina 5".
            searchText = Uri.EscapeDataString(string.Format("{0}, {1}", CurrentGeoObject.Name, searchText));

            string coorRequest = await new HttpClient().GetStringAsync(
                Jaltario.Stands.StandHost.Apply(new Uri($"http://geocode-maps.yandex.ru/1.x/?geocode={searchText}")));

            // The response is read as text rather than parsed as XML. Each featureMember block is
            // cut out, and inside it the first text element and the next pos element give the
            // title and the coordinates.
            var reRes = new Regex("<featureMember xmlns=\"http://www.opengis.net/gml\">(.+?)</featureMember>", RegexOptions.Singleline);
            var reName = new Regex("<text>(.+?)</text>.+?<pos>(.+?)</pos>", RegexOptions.Singleline);
            foreach (Match match in reRes.Matches(coorRequest))
            {
                var matchValue = match.Value;
                var submatch = reName.Match(matchValue);
                if (submatch.Success)
                {
                    var title = submatch.Groups[1].Value;
                    // The pos value holds two numbers separated by a space. They are passed to
                    // CreateGeopoint in reverse order and parsed with the invariant culture, so
                    // "37.61 55.75" gives 55.75 first and 37.61 second.
                    var coors = submatch.Groups[2].Value.Split(' ');

                    result.Add(new SearchResult
                    {
                        Title = title,
                        Location = GeopointExtensions.CreateGeopoint(double.Parse(coors[1], CultureInfo.InvariantCulture), double.Parse(coors[0], CultureInfo.InvariantCulture))
                    });
                }
            }
            return result;

        }

        /// <summary>
        /// Returns the pins together with the radius. Each flag of the filter becomes "1" or "0",
        /// so atm plus ipk sends "1", "0", "1" for atm, office and partner.
        /// </summary>
        public async Task<Tuple<List<MapPushPin>, double>> Cashmachines(Geopoint geopoint, ObjType filter, int count)
        {
            var latitude = geopoint.Position.Latitude;
            var longitude = geopoint.Position.Longitude;
            var atm = filter.HasFlag(ObjType.atm) ? "1" : "0";
            var office = filter.HasFlag(ObjType.branch) ? "1" : "0";
            var partner = filter.HasFlag(ObjType.ipk) ? "1" : "0";
            // With no flags set, no request is made and an empty list with radius 0 is returned.
            if (filter == ObjType.none)
                return new Tuple<List<MapPushPin>, double>(new List<MapPushPin>(), 0);
            var response = await _mapRequestManager.CashmachinesAsync(latitude, longitude, atm, office, partner, count);
            //если ошибка на сервере
            if (response.Status == null) response.Status = new Status();
            _statusMessageService.SetDataToShow(response.Status);
            // On an error or a missing list, the radius is 2000 instead of the server value.
            if (response.Status.Code != 0 || response.Cashmachines == null)
                return new Tuple<List<MapPushPin>, double>(new List<MapPushPin>(), 2000);

            return new Tuple<List<MapPushPin>, double>(response.Cashmachines.Select(obj => new MapPushPin(obj.Coordinate.Latitude, obj.Coordinate.Longitude, obj)).ToList(), response.Radius);
        }

        /// <summary>
        /// Copies the categories into a new list and never returns null, unlike the region and city
        /// methods.
        /// </summary>
        public async Task<List<Category>> GetCategories()
        {
            var response = await _mapRequestManager.GetCategoriesAsync();
            //data и categories не могут быть null
            if(response?.Data?.Categories == null)
                return new List<Category>();

            return new List<Category>(response.Data.Categories);
        }

        public async Task<List<Category>> GetCategoriesFilter(String id)
        {
            var response = await _mapRequestManager.GetCategoriesFilterAsync(id);
            //data и categories не могут быть null
            if (response?.Data?.Categories == null)
                return new List<Category>();

            return new List<Category>(response.Data.Categories);
        }

        /// <summary>
        /// Calls with the same count and coordinates, as judged by IsValuesEquals, return the
        /// cached list object itself, so every such caller shares one instance.
        /// </summary>
        public async Task<List<PartnerPoint>> GetPartners(int count, double lat, double lon)
        {
            try
            {
                // Release sits in finally, so the lock is freed on every return path, the cache
                // hit included.
                await _getPartnersSyncLock.WaitAsync();
                if (_lastPartners != null && _lastPartners.IsValuesEquals(count, lat, lon))
                {
                    return _lastPartners.PartnersList;
                }

                var response = await _mapRequestManager.GetPartnersAsync(count, lat, lon);
                //data и partnerPoints не могут быть null
                if (response?.Data?.PartnerPoints == null)
                    return new List<PartnerPoint>();

                var list = new List<PartnerPoint>(response.Data.PartnerPoints);
                _lastPartners = new PartnersLastQuery(count, lat, lon, list);
                return list;
            }
            finally
            {
                _getPartnersSyncLock.Release();
            }
        }

        /// <summary>
        /// Returns all partners in the response, or an empty list when Data or Partners is missing.
        /// </summary>
        public async Task<List<Partner>> GetPartner(long partnerId)
        {
            var response = await _mapRequestManager.GetPartnerAsync(partnerId);
            //Data и partners не могут быть null
            if (response?.Data?.Partners == null)
                return new List<Partner>();

            return new List<Partner>(response.Data.Partners);
        }

        /// <summary>
        /// GetPartnerOfficePushPinVMById uses only the first office from this list.
        /// </summary>
        public async Task<List<PartnerOffice>> GetOffice(long officeId)
        {
            var response = await _mapRequestManager.GetOfficeAsync(officeId);
            //Data и offices не могут быть null
            if (response?.Data?.Offices == null)
                return new List<PartnerOffice>();

            return new List<PartnerOffice>(response.Data.Offices);
        }

        public async Task<List<PartnerPoint>> GetPartnersTop(int count, double lat, double lon)
        {
            var response = await _mapRequestManager.GetPartnersTopAsync(count, lat, lon);
            //data и partnerPoints не могут быть null
            if (response?.Data?.PartnerPoints == null)
                return new List<PartnerPoint>();

            return new List<PartnerPoint>(response.Data.PartnerPoints);
        }

        /// <summary>
        /// Запрос списка отделений и партнёров на карте
        /// </summary>
        public async Task<List<PartnerOfficePushPinVM>> GetPartnerOfficePushPinVM(int count, double lat, double lon)
        {
            var partnerPoints = await GetPartners(count, lat, lon);
            if (!partnerPoints.Any())
                return new List<PartnerOfficePushPinVM>();
            var pushPins = new List<PartnerOfficePushPinVM>();
            foreach (var point in partnerPoints)
            {
                foreach (var office in point.PartnerOffices)
                {
                    // The missing partner name is filled from the first linked partner on the
                    // office object itself. That object can come from the GetPartners cache, so
                    // the filled name stays there for later calls.
                    if (string.IsNullOrEmpty(office.PartnerName))
                        office.PartnerName = office?.Partners?.FirstOrDefault()?.Name;
                    var pushPin = new PartnerOfficePushPinVM(point.Latitude, point.Longitude, office);
                    pushPins.Add(pushPin);
                }
            }
            return pushPins;
        }

        /// <summary>
        /// Получить по id - для карточки
        /// </summary>
        public async Task<PartnerOfficePushPinVM> GetPartnerOfficePushPinVMById(long officeId)
        {
            var offices = await GetOffice(officeId);
            var office = offices.FirstOrDefault();
            if (office == null)
                return null;
            if (string.IsNullOrEmpty(office.PartnerName))
                office.PartnerName = office?.Partners?.FirstOrDefault()?.Name;
            var firstPoint = office.Points.FirstOrDefault();
            return new PartnerOfficePushPinVM(firstPoint.Latitude, firstPoint.Longitude, office);
        }
    }
}
