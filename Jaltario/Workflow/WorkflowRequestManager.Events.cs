using System.Threading.Tasks;

namespace Jaltario.Workflow
{
    public partial class WorkflowRequestManager
    {
        /// <summary>
        /// Выбирает шлюз процесса и запускает процесс (cmd=START).
        /// </summary>
        public Task<UfsWorkflowResponse> RequestAsync(FlowType flowType, object content)
        {
            SetFlow(flowType);
            return Start(flowType.GetFlowName(), content);
        }

        /// <summary>
        /// Отправляет событие процессу (cmd=EVENT).
        /// </summary>
        public Task<UfsWorkflowResponse> EventAsync(string eventName, string pid, object content)
        {
            return Event(pid, eventName, content);
        }
    }
}
