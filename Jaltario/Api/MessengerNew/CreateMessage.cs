/*
 * JSON envelope that places a ClientMessage<AnswerMessage> under the key "message".
 */
using Newtonsoft.Json;
using Jaltario.MessengerNew;

namespace Jaltario.Api.MessengerNew
{
    public class CreateMessage
    {
        [JsonProperty(PropertyName = "message")]
        public ClientMessage<AnswerMessage> Message { get; set; }
    }
}
