/*
 * Json.NET model of the reply to creating a dialog. It holds a success flag with errors, then the
 * conversation's type, title, description, ids and phone, mapped from snake_case keys.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Jaltario.Api.MessengerNew
{
    public class CreateDialogResponse
    {
        [JsonProperty("success")]
        public bool Success { get; set; }

        [JsonProperty("errors")]
        public IEnumerable<Error> Errors { get; set; }

        [JsonProperty("type_conversation")]
        public int ConversationType { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        /// <summary>
        /// Typed object, so Json.NET accepts whatever JSON shape arrives here instead of requiring
        /// a string.
        /// </summary>
        [JsonProperty("description")]
        public object Description { get; set; }

        [JsonProperty("id")]
        public int Id { get; set; }

        /// <summary>
        /// Nullable, so a missing or null dialog_id stays null, whereas a missing id leaves Id at
        /// 0.
        /// </summary>
        [JsonProperty("dialog_id")]
        public long? DialogId { get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; }
    }
}
