using System.Threading.Tasks;

namespace Jaltario.Workflow
{
    /// <summary>
    /// GateUrl is the address that events are posted to, and SetFlow chooses the flow.
    /// </summary>
    public interface IWorkflowRequestManager
    {
        string GateUrl { get; }
        void SetFlow(FlowType flowType);

        /// <summary>
        /// Starts a process of the given flow type.
        /// </summary>
        Task<UfsWorkflowResponse> RequestAsync(FlowType flowType, object content);

        /// <summary>
        /// Sends a named event (next, skip, update, rollback, exit...) to the process pid.
        /// </summary>
        Task<UfsWorkflowResponse> EventAsync(string eventName, string pid, object content);
    }
}
