using System.Collections.Generic;
using Newtonsoft.Json;

namespace Jaltario.Workflow
{
    /// <summary>
    /// Шаг процесса.
    /// </summary>
    public class WorkflowStep
    {
        /// <summary>
        /// Описание слоев.
        /// </summary>
        [JsonProperty("screens")]
        public List<Screen> Screens { get; set; }

        /// <summary>
        /// Описание потенциальных событий.
        /// </summary>
        [JsonProperty("events")]
        public List<Event> Events { get; set; }

        /// <summary>
        /// Справочники.
        /// </summary>
        [JsonProperty("references")]
        public Dictionary<string, Reference> References { get; set; }
	}
}
