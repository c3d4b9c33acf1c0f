using Jaltario.RequestManagers.Ufs;
using Newtonsoft.Json;

namespace Jaltario.Workflow
{
    /// <summary>
    /// Ответ на запрос алгоритма.
    /// </summary>
    public class UfsWorkflowResponse : UfsContainer<WorkflowResponse>
    {
        /// <summary>
        /// Возвращаем тип ошибки, для отображения агенту.
        /// </summary>
        /// <summary>
        /// Статус ответа шлюза: ошибка, переход во внешний сервис, конец процесса или шаг.
        /// </summary>
        [JsonProperty("status")]
        public StatusType Status { get; set; }

        /// <summary>
        /// Данные процесса (тело ответа).
        /// </summary>
        public WorkflowResponse GetResult()
        {
            return Body;
        }

        public WorkflowResponseType GetErrorResponseType()
        {
            // A missing error or code becomes an empty string, which matches no rule below and
            // falls through to Unknown.
            var errorCode = Error?.Code ?? string.Empty;

            //Системные ошибки.
            if (errorCode == "ARCHETYPE_ERROR" || errorCode == "SYS_ERROR" || errorCode == "PROCESS_ERROR")
                return WorkflowResponseType.SystemError;

            //Ошибки валидации.
            if (errorCode.EndsWith("_VALIDATION_ERROR"))
                return WorkflowResponseType.ValidationError;

            //Ошибки, при которых нужно повторить запрос.
            if (errorCode.EndsWith("_REPEAT_REQUEST"))
                return WorkflowResponseType.RepeatRequest;

            //Ошибки для вывода пользователю в качестве информации.
            if (errorCode.EndsWith("_INFORMING_ERROR"))
                return WorkflowResponseType.InformingError;

            // Codes matching none of the suffixes, e.g. "FOO_ERROR", land here.
            return WorkflowResponseType.Unknown;
        }
    }
}
