using Newtonsoft.Json;
using Jaltario.MessengerNew;

namespace Jaltario.Api.MessengerNew
{
    /// <summary>
    /// Messenger command envelope; the command name is sent as the enum member's name, so members
    /// must keep the server's spelling.
    /// </summary>
    public class Command
    {
        /// <summary>
        /// Имя команды.
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        [JsonProperty("command_name")]
        public MessengerCommands CommandName { get; set; }

        /// <summary>
        /// Уникальный идентификатор команды.
        /// </summary>
        [JsonProperty("command_id")]
        public string CommandId { get; set; }

        /// <summary>
        /// Идентификатор беседы над которой ведется действие.
        /// </summary>
        [JsonProperty("conversation_id")]
        public long ConversationId { get; set; }

        /// <summary>
        /// Данные для команды. Может быть пустой объект.
        /// </summary>
        [JsonProperty("command_data")]
        public object CommandData { get; set; }
    }
}
