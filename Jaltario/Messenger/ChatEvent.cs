using Newtonsoft.Json;
using SQLite;

namespace Jaltario.Messenger
{
    /// <summary>
    /// One chat event: a message of the client, the operator or the system. ClientState and
    /// ServerState record how far a client message got; TimeOrigin stays empty until the server
    /// has stamped the message.
    /// </summary>
    public class ChatEvent
    {
        [JsonProperty("number")]
        public long Number { get; set; }

        [JsonProperty("type")]
        public MessengerMessageType Type { get; set; }

        [JsonProperty("timeOrigin")]
        public long? TimeOrigin { get; set; }

        [JsonProperty("owner")]
        public string Owner { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("info")]
        public string Info { get; set; }

        [JsonIgnore]
        public MessageState ClientState { get; set; }

        [JsonIgnore]
        public MessageState ServerState { get; set; }

        /// <summary>
        /// Owner as sent by the server ("client", "operator", "system"), compared without case.
        /// </summary>
        [JsonIgnore, Ignore]
        public MessageOwnerType OwnerType
        {
            get
            {
                switch (Owner?.ToLowerInvariant())
                {
                    case "client":
                        return MessageOwnerType.Client;
                    case "operator":
                        return MessageOwnerType.Operator;
                    case "system":
                        return MessageOwnerType.System;
                    default:
                        return MessageOwnerType.None;
                }
            }
        }

        /// <summary>
        /// Two events are the same message when owner and text match; this pairs a stored client
        /// message with the copy the server sends back.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as ChatEvent;
            return other != null && string.Equals(Owner, other.Owner) && string.Equals(Message, other.Message);
        }

        public override int GetHashCode()
        {
            return ((Owner ?? string.Empty) + "\n" + (Message ?? string.Empty)).GetHashCode();
        }
    }
}
