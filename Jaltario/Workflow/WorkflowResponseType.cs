/*
 * Classifies a workflow response: end of process, success, kinds of error, a repeat request or
 * cancellation. Unknown (0) is the value of an unset field.
 */
namespace Jaltario.Workflow
{
    public enum WorkflowResponseType
    {
        Unknown,
        EndProcess,
        Success,
        SystemError,
        ValidationError,
        RepeatRequest,
        InvalidWorkflowData,
        InformingError,
        CanceledProcess
    }
}
