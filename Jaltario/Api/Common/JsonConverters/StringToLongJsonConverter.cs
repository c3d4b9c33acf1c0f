/*
 * Json.NET converter that reads any token's value as a long. CanConvert accepts every type, and
 * writing hands the value back to the serializer unchanged.
 */
using System;
using Newtonsoft.Json;

namespace Jaltario.Api.Common.JsonConverters
{
    public class StringToLongJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return true;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var value = reader?.Value?.ToString();

            // A null or empty value gives 0L. Text such as "42" gives 42, and non-numeric text
            // makes Convert.ToInt64 throw.
            return string.IsNullOrEmpty(value) ? 0L : Convert.ToInt64(value);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            serializer?.Serialize(writer, value);
        }
    }
}
