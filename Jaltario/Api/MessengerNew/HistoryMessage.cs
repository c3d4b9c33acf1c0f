/*
 * One batch of chat history: the messages under "messages", plus a "next" value typed object so
 * that any JSON shape is accepted.
 */
namespace Jaltario.Api.MessengerNew
{
    using System.Collections.Generic;

    using Newtonsoft.Json;
    using Jaltario.MessengerNew;
    
    public class HistoryMessage
    {
        [JsonProperty(PropertyName = "messages")]
        public IEnumerable<LastMessage<ChatMessageData>> Messages { get; set; }

        [JsonProperty(PropertyName = "next")]
        public object Next { get; set; }
    }
}
