using System.Collections.Generic;
using Newtonsoft.Json;
using Jaltario.Common.Models;
using Jaltario.Common.TransportModel.Converters;

namespace Jaltario.Workflow
{
    /// <summary>
    /// Поле процесса.
    /// </summary>
    public class Field
	{
        /// <summary>
        /// Идентификатор.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Тип.
        /// </summary>
        [JsonProperty("type")]
        public FieldType Type { get; set; }

        /// <summary>
        /// Справочник.
        /// </summary>
        [JsonProperty("referenceId")]
        public string ReferenceId { get; set; }

        /// <summary>
        /// Значение.
        /// </summary>
        [JsonProperty("value")]
        public string Value { get; set; }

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
        /// Только для чтения.
        /// </summary>
        [JsonProperty("readonly")]
        public bool? Readonly { get; set; }

        /// <summary>
        /// Маскированное значение.
        /// </summary>
        [JsonProperty("masked")]
        public bool? Masked { get; set; }

        /// <summary>
        /// Валидаторы.
        /// </summary>
        [JsonProperty("validators")]
        public List<ValidatorItem> Validators { get; set; }
        /// <summary>
        /// Raw style string from the server, passed on as received; null when the field has no
        /// "style" key.
        /// </summary>
        [JsonProperty("style")]
        public string Style { get; set; }
    }
}
