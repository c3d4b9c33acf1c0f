/*
 * One chat event. Time, type and text map to the JSON and XML names "time", "type" and "msg". The
 * states, owner type and ids have no attributes, so both serializers use the property names for
 * them.
 */
namespace Jaltario.Api.MessengerNew
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using Jaltario.MessengerNew;
    using System.Xml.Serialization;

    public class ChatEventNew
    {
        [JsonProperty("time")]
        [XmlElement("time")]
        public long TimeOrigin { get; set; }

        [JsonProperty("type")]
        [XmlElement("type")]
        [JsonConverter(typeof(StringEnumConverter))]
        public MessengerMessageType MessageType { get; set; }

        [XmlElement("msg")]
        [JsonProperty("msg")]
        public string Message { get; set; }

        public MessageStatus ClientState { get; set; }

        public MessageStatus ServerState { get; set; }

        public MessageOwnerType OwnerType { get; set; }

        public long DialogId { get; set; }

        public long ClientMessageId { get; set; }

        public long ServerMessageId { get; set; }
    }
}
