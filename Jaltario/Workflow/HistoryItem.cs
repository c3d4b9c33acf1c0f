using Newtonsoft.Json;

namespace Jaltario.Workflow
{
    /// <summary>
    /// Элемент истории.
    /// </summary>
    public class HistoryItem
	{
        /// <summary>
        /// Идентификатор события.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Процесс.
        /// </summary>
        [JsonProperty("flow")]
        public string Flow { get; set; }

        /// <summary>
        /// Состояние.
        /// </summary>
        [JsonProperty("state")]
        public string State { get; set; }

        /// <summary>
        /// Заголовок.
        /// </summary>
        [JsonProperty("title")]
        public string Title { get; set; }

        /// <summary>
        /// Значение.
        /// </summary>
        [JsonProperty("value")]
        public string Value { get; set; }

        /// <summary>
        /// Статус.
        /// </summary>
        [JsonProperty("status")]
        public HistoryStatusType Status { get; set; }
    }
}
