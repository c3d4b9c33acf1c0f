using System.Collections.Generic;
using Newtonsoft.Json;
using Jaltario.Common.Utils;

namespace Jaltario.Messenger
{
    /// <summary>
    /// Reply to the chat session check; only the error fields are read.
    /// </summary>
    public class AuthResponse : MessengerEmptyResponse
    {
    }

    /// <summary>
    /// The operator's standard phrases by key in the requested language.
    /// </summary>
    public class StandartMessagesDictionaryResponse : MessengerEmptyResponse
    {
        [JsonProperty("messages")]
        public Dictionary<string, string> StandartMessages { get; set; }
    }

    /// <summary>
    /// What a new chat asks the client for: the topics, the fields of the registration form and
    /// the captcha to show.
    /// </summary>
    public class InitializeFieldsResponse : MessengerEmptyResponse
    {
        [JsonProperty("themes")]
        public List<MessengerTheme> Themes { get; set; }

        [JsonProperty("fields")]
        public List<MessengerField> Fields { get; set; }

        [JsonProperty("captchaId")]
        public string CaptchaId { get; set; }
    }

    public class MessengerTheme
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }

    /// <summary>
    /// A registration form field as it is sent back: its type and the value filled in.
    /// </summary>
    public class MessengerFieldBase
    {
        [JsonProperty("type")]
        [JsonConverter(typeof(TolerantEnumConverter))]
        public MessageFiledType Type { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }
    }

    public class MessengerField : MessengerFieldBase
    {
        [JsonProperty("required")]
        public bool Required { get; set; }
    }

    public class RegisterResponse : MessengerEmptyResponse
    {
        [JsonProperty("sessionId")]
        public string SessionId { get; set; }
    }

    /// <summary>
    /// The chat events that arrived since the last read.
    /// </summary>
    public class ReadResponse : MessengerEmptyResponse
    {
        [JsonProperty("events")]
        public List<ChatEvent> Events { get; set; }
    }

    public class MessengerRatingSubPoint
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("text")]
        public string Text { get; set; }
    }
}
