/*
 * Abstracts turning JSON into objects; JsonDeserializer uses Newtonsoft.Json's JsonConvert.
 */
namespace melbeTro.Core.Interfaces
{
    public interface IJsonDeserializer
    {
        T DeserializeObject<T>(string json);
    }
}
