using Newtonsoft.Json;

namespace Jaltario.Workflow
{
    /// <summary>
    /// Событие процесса.
    /// </summary>
    public class Event
	{
        /// <summary>
        /// Наименование события.
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Тип события.
        /// </summary>
        [JsonProperty("type")]
        public EventType Type { get; set; }

        /// <summary>
        /// Скрытое событие.
        /// </summary>
        [JsonProperty("hidden")]
        public bool? Hidden { get; set; }

        /// <summary>
        /// Заголовок.
        /// </summary>
        [JsonProperty("title")]
        public string Title { get; set; }

        /// <summary>
        /// Описание.
        /// </summary>
        [JsonProperty("description")]
        public string Description { get; set; }
    }
}
