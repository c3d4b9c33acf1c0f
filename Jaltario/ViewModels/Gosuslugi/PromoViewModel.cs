/*
 * Holds the promo parameters of a public-services process. Its start action opens the workflow
 * screen for that process's FlowType and removes the promo from the back stack.
 */
using Jaltario.ViewModels.Workflow;
using Jaltario.Workflow;

namespace Jaltario.ViewModels.Gosuslugi
{
    /// <summary>
    /// Промо процесса госуслуг: картинка, текст и кнопка, запускающая сценарий процесса
    /// </summary>
    public class PromoViewModel : ViewModelBase
    {
        private PromoParametrs _parameter;

        public PromoParametrs Parameter
        {
            get { return _parameter; }
            set
            {
                // The guard skips the change notification when the same instance is assigned
                // again.
                if (Equals(_parameter, value))
                    return;
                _parameter = value;
                NotifyOfPropertyChange(() => Parameter);
            }
        }

        public void StartClick()
        {
            // Before Parameter is set, the click does nothing.
            if (Parameter == null)
                return;

            NavigationService.NavigateToViewModelAndDeletePrevious<WorkflowViewModel>(new WorkflowParametrs
            {
                FlowType = Parameter.FlowType
            });
        }
    }
}
