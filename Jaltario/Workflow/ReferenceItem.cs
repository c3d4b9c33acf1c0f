using Newtonsoft.Json;

namespace Jaltario.Workflow
{
    /// <summary>
    /// Элемент справочника.
    /// </summary>
    public class ReferenceItem
    {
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

        [JsonProperty("properties")]
        public PrimitiveKeyValue Properties { get; set; }
    }
}
