using System.Collections.Generic;
using Newtonsoft.Json;

namespace Jaltario.Workflow
{
    /// <summary>
    /// Виджет процесса.
    /// </summary>
    public class Widget
	{
        /// <summary>
        /// Тип.
        /// </summary>
        [JsonProperty("type")]
        public WidgetType Type { get; set; }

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

        /// <summary>
        /// Список полей.
        /// </summary>
        [JsonProperty("fields")]
        public List<Field> Fields { get; set; }

        [JsonProperty("properties")]
        public PrimitiveKeyValue Properties { get; set; }
    }
}
