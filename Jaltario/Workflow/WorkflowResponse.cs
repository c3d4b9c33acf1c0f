using System.Collections.Generic;
using Newtonsoft.Json;

namespace Jaltario.Workflow
{
    /// <summary>
    /// Ответ обращения к процессу.
    /// Не использовать напрямую в слоях приложения.
    /// </summary>
    public class WorkflowResponse
    {
        /// <summary>
        /// Результат.
        /// </summary>
        [JsonProperty("result")]
        public ResultType Result { get; set; }

        /// <summary>
        /// Идентификатор инстанса процесса.
        /// </summary>
        [JsonProperty("pid")]
        public string Pid { get; set; }

        /// <summary>
        /// Название процесса.
        /// </summary>
        [JsonProperty("flow")]
        public string Flow { get; set; }

        /// <summary>
        /// Состояние процесса.
        /// </summary>
        [JsonProperty("state")]
        public string State { get; set; }

        /// <summary>
        /// Шаг процесса.
        /// </summary>
        [JsonProperty("output")]
        public WorkflowStep Step { get; set; }

        /// <summary>
        /// История шагов процесса.
        /// </summary>
        [JsonProperty("history")]
        public List<HistoryItem> History { get; set; }

        /// <summary>
        /// Внешний url.
        /// </summary>
        [JsonProperty("url")]
        public string Url { get; set; }
    }
}
