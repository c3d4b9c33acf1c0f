/*
 * Authentication reply from the messenger service, read from JSON, adding a status, two tokens and
 * an already-has-name flag to the inherited error fields.
 */
namespace Jaltario.Api.MessengerNew
{
    using Newtonsoft.Json;
    using System.Xml.Serialization;
    using Jaltario.MessengerNew;

    public class AuthResponse : MessengerEmptyResponse
    {
        [JsonProperty("status")]
        public int Status { get; set; }
        [JsonProperty("token")]
        public string Token { get; set; }
        [JsonProperty("long_live_token")]
        public string LongLiveToken { get; set; }
        [JsonProperty("already_has_name")]
        public bool AlreadyHasName { get; set; }
    }
}
