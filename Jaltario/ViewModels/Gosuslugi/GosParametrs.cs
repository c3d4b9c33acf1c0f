/*
 * Holds a single FlowType value and nothing else.
 */
using Jaltario.Workflow;

namespace Jaltario.ViewModels.Gosuslugi
{
    public class GosParametrs
    {
        public FlowType FlowType { get; set; }
    }
}
