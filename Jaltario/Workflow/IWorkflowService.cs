using System.Threading.Tasks;

namespace Jaltario.Workflow
{
    /// <summary>
    /// Сервис процессов: запуск процесса и события текущего процесса (далее, пропуск, откат, выход).
    /// </summary>
    public interface IWorkflowService
    {
        Task<WorkflowResult> StartAsync(FlowType flowType, object content);

        Task<WorkflowResult> SendEventAsync(string eventId, object content);

        Task<WorkflowResult> SkipAsync();

        Task<WorkflowResult> RollbackAsync();

        Task<WorkflowResult> ExitAsync();
    }
}
