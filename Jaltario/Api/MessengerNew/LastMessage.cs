/*
 * The latest message of a conversation as read from JSON, generic in the type the message body is
 * parsed into.
 */
namespace Jaltario.Api.MessengerNew
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using Jaltario.MessengerNew;

    public class LastMessage<T>
    {
        [JsonProperty("conversation_id")]
        public long ConversationId { get; set; }

        /// <summary>
        /// The "text" value goes through ChatMessageConverterNew rather than default binding, so T
        /// is whatever that converter produces.
        /// </summary>
        [JsonConverter(typeof(ChatMessageConverterNew))]
        [JsonProperty("text")]
        public T ChatMessage { get; set; }

        [JsonProperty("type")]
        public MessageFunction Type { get; set; }

        [JsonProperty("user_id")]
        public int UserId { get; set; }

        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("created_at")]
        public long CreatedAt { get; set; }

        /// <summary>
        /// The status is read and written as an enum member name.
        /// </summary>
        [JsonProperty("message_status")]
        [JsonConverter(typeof(StringEnumConverter))]
        public MessageStatus MessageStatus { get; set; }
    }
}
