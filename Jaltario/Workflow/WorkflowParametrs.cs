namespace Jaltario.Workflow
{
    /// <summary>
    /// Описание параметров процесса.
    /// </summary>
    public class WorkflowParametrs
    {
        /// <summary>
        /// Тип.
        /// </summary>
        public FlowType FlowType { get; set; }
        /// <summary>
        /// Данны, для начала процесса (ввода остаток бюджетов и т.п.)
        /// </summary>
        public object StartContent { get; set; }
    }
}
