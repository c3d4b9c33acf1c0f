/*
 * A Newtonsoft.Json model of one address suggestion, where each property maps to a camelCase JSON
 * key through JsonProperty. Fields run from region down to area, city, settlement, street, house,
 * housing and building. Most levels carry a short type, a full type name and the value itself, and
 * some also carry a type id. If the JSON omits a key, the property stays null.
 */
using Newtonsoft.Json;

namespace Jaltario.Suggestions
{
    public class Suggestion
    {
        /// <summary>
        /// The codes are typed as string, so they are stored exactly as the JSON text rather than
        /// parsed as numbers.
        /// </summary>
        [JsonProperty("kladrId")]
        public string KladrId { get; set; }

        [JsonProperty("okato")]
        public string Okato { get; set; }

        [JsonProperty("postalCode")]
        public string PostalCode { get; set; }

        [JsonProperty("regionCode")]
        public string RegionCode { get; set; }

        [JsonProperty("regionType")]
        public string RegionType { get; set; }

        [JsonProperty("regionTypeFull")]
        public string RegionTypeFull { get; set; }

        [JsonProperty("region")]
        public string Region { get; set; }

        [JsonProperty("areaType")]
        public string AreaType { get; set; }

        [JsonProperty("areaTypeFull")]
        public string AreaTypeFull { get; set; }

        /// <summary>
        /// Area, city, settlement and street carry a TypeId field, but region, house, housing and
        /// building have none.
        /// </summary>
        [JsonProperty("areaTypeId")]
        public string AreaTypeId { get; set; }

        [JsonProperty("area")]
        public string Area { get; set; }

        [JsonProperty("cityType")]
        public string CityType { get; set; }

        [JsonProperty("cityTypeFull")]
        public string CityTypeFull { get; set; }

        [JsonProperty("cityTypeId")]
        public string CityTypeId { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("settlementType")]
        public string SettlementType { get; set; }

        [JsonProperty("settlementTypeFull")]
        public string SettlementTypeFull { get; set; }

        [JsonProperty("settlementTypeId")]
        public string SettlementTypeId { get; set; }

        [JsonProperty("settlement")]
        public string Settlement { get; set; }

        /// <summary>
        /// This is kept as a plain string like every other field here, so any flag value arrives
        /// unconverted.
        /// </summary>
        [JsonProperty("capitalMarker")]
        public string CapitalMarker { get; set; }

        [JsonProperty("streetType")]
        public string StreetType { get; set; }

        [JsonProperty("streetTypeFull")]
        public string StreetTypeFull { get; set; }

        [JsonProperty("streetTypeId")]
        public string StreetTypeId { get; set; }

        [JsonProperty("street")]
        public string Street { get; set; }

        /// <summary>
        /// The value and its type labels are separate properties, so a full address line must be
        /// put together by the caller.
        /// </summary>
        [JsonProperty("house")]
        public string House { get; set; }

        [JsonProperty("houseType")]
        public string HouseType { get; set; }

        [JsonProperty("houseTypeFull")]
        public string HouseTypeFull { get; set; }

        [JsonProperty("housing")]
        public string Housing { get; set; }

        [JsonProperty("housingType")]
        public string HousingType { get; set; }

        [JsonProperty("housingTypeFull")]
        public string HousingTypeFull { get; set; }

        /// <summary>
        /// The building fields follow the same value, short type and full type pattern as house and
        /// housing.
        /// </summary>
        [JsonProperty("building")]
        public string Building { get; set; }

        [JsonProperty("buildingType")]
        public string BuildingType { get; set; }

        [JsonProperty("buildingTypeFull")]
        public string BuildingTypeFull { get; set; }
    }
}
