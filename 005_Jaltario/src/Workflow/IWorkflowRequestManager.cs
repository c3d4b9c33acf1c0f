namespace Jaltario.Workflow
{
    /// <summary>
    /// GateUrl is the address that events are posted to, and SetFlow chooses the flow.
    /// </summary>
    public interface IWorkflowRequestManager
    {
        string GateUrl { get; }
        void SetFlow(FlowType flowType);
    }
}
