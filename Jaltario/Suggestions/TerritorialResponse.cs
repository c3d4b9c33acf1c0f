/*
 * These are JSON models for territorial lookups, where regions and districts both arrive as lists
 * of code and name pairs. They sit next to a status field under different keys.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using Jaltario.Gosuslugi;

namespace Jaltario.Suggestions
{
    public class TerritorialItem
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }

    /// <summary>
    /// Same status field as SuggestionResponseBase, but the list is read from the "regions" key
    /// instead of "suggestions".
    /// </summary>
    public class RegionsResponse
    {
        [JsonProperty("status")]
        public StatusType Status { get; set; }

        [JsonProperty("regions")]
        public List<TerritorialItem> Regions { get; set; }
    }

    /// <summary>
    /// Identical in shape to RegionsResponse, and only the JSON key of the list differs.
    /// </summary>
    public class DistrictsResponse
    {
        [JsonProperty("status")]
        public StatusType Status { get; set; }

        [JsonProperty("districts")]
        public List<TerritorialItem> Districts { get; set; }
    }
}
