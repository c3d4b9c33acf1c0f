/*
 * A generic envelope holds a status and a list of suggestions of type T. The subclasses add no
 * members and only fix T, giving strings for countries and email and Suggestion objects for KLADR.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Jaltario.Gosuslugi;

namespace Jaltario.Suggestions
{
    public abstract class SuggestionResponseBase<T>
    {
        [JsonProperty("status")]
        public StatusType Status { get; set; }

        [JsonProperty("suggestions")]
        public List<T> Suggestions { get; set; }
    }

    public class CountriesResponse : SuggestionResponseBase<string>
    {
    }

    public class EmailResponse : SuggestionResponseBase<string>
    {
    }

    public class KladrResponse : SuggestionResponseBase<Suggestion>
    {
    }
}
