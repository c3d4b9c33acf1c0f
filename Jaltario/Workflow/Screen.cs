/*
 * Describes a block that Newtonsoft.Json fills from an object with title, description, widgets and
 * properties keys, and its Widgets list holds the nested Widget entries.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Jaltario.Workflow
{
    /// <summary>
    /// Слой процесса.
    /// </summary>
    public class Screen
	{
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
        /// Виджеты.
        /// </summary>
        [JsonProperty("widgets")]
        public List<Widget> Widgets { get; set; }

        /// <summary>
        /// When the JSON has no properties key, Json.NET leaves this null.
        /// </summary>
        [JsonProperty("properties")]
        public PrimitiveKeyValue Properties { get; set; }
    }
}
