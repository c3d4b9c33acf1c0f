using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Jaltario.Common.Utils;
using Jaltario.Gosuslugi;
using Jaltario.ViewModels.Workflow;
using Jaltario.Workflow;

namespace Jaltario.ViewModels.Gosuslugi
{
    /// <summary>
    /// Заявления клиента по процессу госуслуг (перевод пенсии, выписка ПФР). Без заявлений
    /// показывается промо процесса. Нажатие на заявление или кнопка "Новое заявление" запускает
    /// сценарий процесса.
    /// </summary>
    public class ListDraftsViewModel : PopupLoadingViewModel
    {
        private GosParametrs _parameter;
        private List<DocumentModel> _documents;

        public GosParametrs Parameter
        {
            get { return _parameter; }
            set
            {
                if (Equals(_parameter, value))
                    return;
                _parameter = value;
                NotifyOfPropertyChange(() => Parameter);
            }
        }

        public List<DocumentModel> Documents
        {
            get { return _documents; }
            private set
            {
                if (Equals(_documents, value))
                    return;
                _documents = value;
                NotifyOfPropertyChange(() => Documents);
            }
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            // The list is loaded again on every activation, so a document finished in the
            // scenario shows its new status when the user comes back.
            AddTask(LoadDocuments);
        }

        private async Task LoadDocuments(CancellationToken token)
        {
            if (Parameter == null)
            {
                NavigationService.SafeGoBack(this);
                return;
            }

            var requestManager = IoC.Get<IGosuslugiRequestManager>(Parameter.FlowType.ToString());
            var response = await requestManager.ListAsync();
            if (token.IsCancellationRequested)
                return;

            if (response == null || !response.Success || response.Body == null)
            {
                NavigationService.SafeGoBack(this);
                return;
            }

            var documents = response.Body.Documents ?? new List<Document>();
            if (documents.Count == 0 && response.Body.Promo != null)
            {
                // With nothing to list, the promo of the flow takes the place of this screen.
                NavigationService.NavigateToViewModelAndDeletePrevious<PromoViewModel>(new PromoParametrs(response.Body.Promo)
                {
                    FlowType = Parameter.FlowType,
                    IsPromo = true
                });
                return;
            }

            Documents = documents.Select(d => new DocumentModel(d)).ToList();
        }

        public void DocumentClick(DocumentModel document)
        {
            if (document == null)
                return;

            NavigationService.NavigateToViewModel<WorkflowViewModel>(new WorkflowParametrs
            {
                FlowType = Parameter.FlowType,
                StartContent = document.Id
            });
        }

        public void CreateClick()
        {
            NavigationService.NavigateToViewModel<WorkflowViewModel>(new WorkflowParametrs
            {
                FlowType = Parameter.FlowType
            });
        }
    }
}
