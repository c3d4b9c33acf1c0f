using System;
using Newtonsoft.Json;
using Jaltario.Common.Utils;

namespace Jaltario.MessengerNew
{
    /// <summary>
    /// A frame of the chat socket: the method, the payload and, for an acknowledgement, the method
    /// acknowledged. Enum values travel as their EnumMember texts ("ack", "send_text_message").
    /// </summary>
    public class Message<T>
    {
        [JsonProperty("token")]
        public string Token { get; set; }

        [JsonProperty("method")]
        [JsonConverter(typeof(TolerantEnumConverter))]
        public MessengerApiMethod MessengerApiMethod { get; set; }

        [JsonProperty("on_method")]
        [JsonConverter(typeof(TolerantEnumConverter))]
        public MessengerApiMethod OnMessengerApiMethod { get; set; }

        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("timestamp")]
        public long Timestamp { get; set; }

        [JsonProperty("data")]
        public T Data { get; set; }

        /// <summary>
        /// How many times the frame was sent; kept on the client only.
        /// </summary>
        [JsonIgnore]
        public int Retry { get; set; }
    }

    /// <summary>
    /// A message the user writes, as sent and as echoed back by the server.
    /// </summary>
    public class ClientMessage<T>
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("client_message_id")]
        public long ClientMessageId { get; set; }

        [JsonProperty("conversation_id")]
        public long ConversationId { get; set; }

        [JsonProperty("user_id")]
        public int UserId { get; set; }

        [JsonProperty("message")]
        public T Message { get; set; }

        [JsonProperty("status")]
        [JsonConverter(typeof(TolerantEnumConverter))]
        public MessageStatus MessageStatus { get; set; }

        [JsonProperty("type")]
        public MessageFunction MessageType { get; set; }

        [JsonProperty("created_at")]
        public DateTime DateTime { get; set; }
    }

    /// <summary>
    /// The content part of a ChatMessage (a member cannot bear the name of its own class).
    /// </summary>
    public class ChatMessageContent<T>
    {
        [JsonProperty("chat_message")]
        public T ChatMessage { get; set; }
    }

    /// <summary>
    /// A message of the chat with structured content (text, rating request, session id request).
    /// </summary>
    public class ChatMessage<T> : ChatMessageContent<T>
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("conversation_id")]
        public long ConversationId { get; set; }

        [JsonProperty("user_id")]
        public int UserId { get; set; }

        [JsonProperty("status")]
        [JsonConverter(typeof(TolerantEnumConverter))]
        public MessageStatus MessageStatus { get; set; }

        /// <summary>
        /// Unix time in seconds.
        /// </summary>
        [JsonProperty("created_at")]
        public long CreatedAt { get; set; }
    }

    public class ChatMessageData
    {
        /// <summary>
        /// Unknown names read as MessageType.Unknown.
        /// </summary>
        [JsonProperty("name")]
        [JsonConverter(typeof(MessageNameConverter))]
        public MessageType MessageName { get; set; }

        [JsonProperty("params")]
        public MessageParams Params { get; set; }
    }

    public class MessageParams
    {
        [JsonProperty("text")]
        public string Text { get; set; }

        [JsonProperty("sid")]
        public string UfsSessionId { get; set; }

        [JsonProperty("success")]
        public bool Success { get; set; }
    }

    /// <summary>
    /// The server changed the status of a message (for example, the other side read it).
    /// </summary>
    public class MessageStatusUpdated
    {
        [JsonProperty("message_id")]
        public long MessageId { get; set; }

        [JsonProperty("status")]
        [JsonConverter(typeof(TolerantEnumConverter))]
        public MessageStatus MessageStatus { get; set; }
    }

    /// <summary>
    /// Reads a message name the app does not know as MessageType.Unknown rather than as the
    /// first member.
    /// </summary>
    public class MessageNameConverter : TolerantEnumConverter
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var text = reader.TokenType == JsonToken.String ? (string)reader.Value : null;
            var value = base.ReadJson(reader, objectType, existingValue, serializer);
            if (text != null && (MessageType)value == default(MessageType) && text != string.Empty)
            {
                return MessageType.Unknown;
            }

            return value;
        }
    }
}
