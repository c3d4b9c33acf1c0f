using System.Collections.Generic;
using Newtonsoft.Json;

namespace Jaltario.Workflow
{
    /// <summary>
    /// Справочник.
    /// </summary>
    public class Reference
	{
        /// <summary>
        /// Элементы справочника.
        /// </summary>
        [JsonProperty("items")]
        public List<ReferenceItem> Items { get; set; }
    }
}
