/*
 * Resolves a screen view model from the Caliburn.Micro IoC container and loads the given screen
 * into it.
 */
using Jaltario.Workflow;

namespace Jaltario.ViewModels.Workflow.Screens
{
	public class WorkflowScreenFactory : IWorkflowScreenFactory
	{
		public WorkflowScreenViewModel CreateScreen(Screen screen)
		{
			var viewModel = Caliburn.Micro.IoC.Get<WorkflowScreenViewModel>();
			viewModel.SetScreen(screen);

			return viewModel;
		}
	}
}
