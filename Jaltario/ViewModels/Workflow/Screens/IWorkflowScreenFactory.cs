/*
 * Factory contract that turns one workflow Screen into a WorkflowScreenViewModel.
 */
namespace Jaltario.ViewModels.Workflow.Screens
{
	public interface IWorkflowScreenFactory
	{
		WorkflowScreenViewModel CreateScreen(Jaltario.Workflow.Screen screen);
	}
}
