/*
 * Base reply carrying an error message and code under the same names in JSON and XML; AuthResponse
 * derives from it.
 */
namespace Jaltario.Api.MessengerNew
{
    using Newtonsoft.Json;
    using System.Xml.Serialization;

    public class MessengerEmptyResponse
    {
        [XmlElement("errorMessage")]
        [JsonProperty("errorMessage")]
        public string ErrorMessage { get; set; }
        [JsonProperty("errorCode")]
        [XmlElement("errorCode")]
        public int ErrorCode { get; set; }
    }
}
