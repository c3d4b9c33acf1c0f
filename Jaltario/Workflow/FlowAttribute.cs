using System;

namespace Jaltario.Workflow
{
    /// <summary>
    /// Атрибут процесса.
    /// </summary>
    public class FlowAttribute : Attribute
    {
        /// <summary>
        /// Название процесса.
        /// </summary>
        public string FlowName { get; set; }

        /// <summary>
        /// Событие для аналитики
        /// </summary>
        public string EventForAnalytic { get; set; }
    }
}
