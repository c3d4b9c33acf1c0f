/*
 * Json.NET model of a last-read update reply: the conversation id, the last-read message id and a
 * result flag.
 */
using Newtonsoft.Json;

namespace Jaltario.Api.MessengerNew
{
    public class UpdateLastReadMessageResponse
    {
        [JsonProperty("conversation_id")]
        public long ConversationId { get; set; }

        [JsonProperty("last_read_message_id")]
        public long LastReadMessageId { get; set; }

        [JsonProperty("result")]
        public bool Result { get; set; }
    }
}
