/*
 * Json.NET models of a send reply. SendTextResponse wraps one AnswerMessage, which pairs the
 * server's message id with the client's own id, a status, and the dialog and conversation ids.
 */
using Newtonsoft.Json;
using Jaltario.MessengerNew;

namespace Jaltario.Api.MessengerNew
{
    public class SendTextResponse
    {
        [JsonProperty(PropertyName = "message")]
        public AnswerMessage Message { get; set; }
    }

    public class AnswerMessage
    {
        [JsonProperty(PropertyName = "id")]
        public long Id { get; set; }

        [JsonProperty(PropertyName = "created_at")]
        public long CreatedAt { get; set; }

        [JsonProperty(PropertyName = "client_message_id")]
        public long ClientMessageId { get; set; }

        /// <summary>
        /// Read and written as the MessageStatus member name rather than a number; a name with no
        /// matching member fails deserialization.
        /// </summary>
        [JsonProperty(PropertyName = "message_status")]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public MessageStatus MessageStatus { get; set; }

        [JsonProperty(PropertyName = "dialog_id")]
        public long DialogId { get; set; }

        [JsonProperty(PropertyName = "existed")]
        public bool Existed { get; set; }

        [JsonProperty(PropertyName = "conversation_id")]
        public long ConversationId { get; set; }
    }
}
