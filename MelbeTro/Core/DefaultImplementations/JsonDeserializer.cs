/*
 * Turns JSON text into typed objects with Newtonsoft.Json's JsonConvert, using its default
 * settings.
 */
using melbeTro.Core.Interfaces;
using Newtonsoft.Json;

namespace melbeTro.Core.DefaultImplementations
{
    public class JsonDeserializer : IJsonDeserializer
    {
        public T DeserializeObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
