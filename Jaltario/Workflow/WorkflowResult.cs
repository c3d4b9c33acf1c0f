using Jaltario.RequestManagers.Ufs;

namespace Jaltario.Workflow
{
    /// <summary>
    /// Общий результат запроса.
    /// </summary>
    public struct WorkflowResult
    {
        /// <summary>
        /// Тип результата запроса.
        /// </summary>
        public WorkflowResponseType ResponseType { get; set; }

        /// <summary>
        /// Ответ на запрос алгоритма.
        /// </summary>
        public WorkflowStep WorkflowStep { get; set; }

        /// <summary>
        /// Информацию об ошибке.
        /// </summary>
        public UfsError UfsError { get; set; }

        /// <summary>
        /// Процесс.
        /// </summary>
        public string Flow { get; set; }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="step">Шаг.</param>
        /// <param name="flow">Поток.</param>
        public WorkflowResult(WorkflowStep step, string flow) : this(null, WorkflowResponseType.Success, flow)
        {
            // Set after the chained constructor, which always nulls WorkflowStep; the step
            // survives only because it is assigned here.
            WorkflowStep = step;
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="type">Тип результата.</param>
        public WorkflowResult(WorkflowResponseType type) : this(null, type)
        {
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="type">Тип результата.</param>
        /// <param name="flow">Поток.</param>
        public WorkflowResult(WorkflowResponseType type, string flow) : this(null, type, flow)
        {
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="error">Ошибка.</param>
        /// <param name="type">Тип результата.</param>
        public WorkflowResult(UfsError error, WorkflowResponseType type) : this(error, type, null)
        {
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="error">Ошибка.</param>
        /// <param name="type">Тип результата.</param>
        /// <param name="flow">Поток.</param>
        public WorkflowResult(UfsError error, WorkflowResponseType type, string flow)
        {
            // All fields must be assigned before a struct constructor returns; the other
            // constructors chain here and get these defaults.
            WorkflowStep = null;
            UfsError = error;
            // Success is used only by the step constructor; error constructors pass the kind from
            // GetErrorResponseType.
            ResponseType = type;
            Flow = flow;
        }
    }
}
