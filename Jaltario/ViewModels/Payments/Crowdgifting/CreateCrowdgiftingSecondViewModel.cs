/*
 * Collects the total amount, the recommended amount and the message for a money request to the
 * contacts passed in as Parameter. CreateClick checks them and then queues Create, which hands the
 * amounts to the crowdgifting manager as the raw strings typed. Contacts is read straight from
 * Parameter, so setting Parameter also raises the change notice for Contacts. On success Create
 * sets the manager's WasNewOutgoingRequest flag and replaces this screen with the request list,
 * whose load clears that flag again.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Jaltario.Common;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Utils;
using Jaltario.Contacts;
using Jaltario.Crowdgifting;

namespace Jaltario.ViewModels.Payments.Crowdgifting
{
    /// <summary>
    /// Параметр второго шага создания запроса денег: выбранные получатели
    /// </summary>
    public class CrowdgiftingSecondStepParameter
    {
        /// <summary>
        /// Recipients chosen on the previous step; a null or empty list makes CreateClick return
        /// without any message.
        /// </summary>
        public List<ContactItem> ContactList { get; set; }
    }

    /// <summary>
    /// Второй шаг создания запроса денег: сумма, рекомендуемая сумма и сообщение для выбранных
    /// получателей. После создания открывается список запросов вместо этого экрана.
    /// </summary>
    public class CreateCrowdgiftingSecondViewModel : PopupLoadingViewModel
    {
        private readonly ICrowdgiftingManager _crowdgiftingManager;
        private readonly IStatusMessageService _statusMessageService;

        private CrowdgiftingSecondStepParameter _parameter;
        private string _requiredSum;
        private string _recommendedSum;
        private string _message;

        public CreateCrowdgiftingSecondViewModel(ICrowdgiftingManager crowdgiftingManager, IStatusMessageService statusMessageService)
        {
            _crowdgiftingManager = crowdgiftingManager;
            _statusMessageService = statusMessageService;
        }

        public CrowdgiftingSecondStepParameter Parameter
        {
            get { return _parameter; }
            set
            {
                // CrowdgiftingSecondStepParameter does not override Equals, so this is a reference
                // check: the same instance raises no notices, and any other instance always does.
                if (Equals(_parameter, value))
                    return;
                _parameter = value;
                NotifyOfPropertyChange(() => Parameter);
                NotifyOfPropertyChange(() => Contacts);
            }
        }

        /// <summary>
        /// Has no backing field and is null whenever Parameter or its ContactList is null.
        /// </summary>
        public List<ContactItem> Contacts
        {
            get { return Parameter?.ContactList; }
        }

        /// <summary>
        /// Собираемая сумма
        /// </summary>
        public string RequiredSum
        {
            get { return _requiredSum; }
            set
            {
                if (string.Equals(_requiredSum, value))
                    return;
                _requiredSum = value;
                NotifyOfPropertyChange(() => RequiredSum);
            }
        }

        /// <summary>
        /// Рекомендуемая сумма от каждого получателя
        /// </summary>
        public string RecommendedSum
        {
            get { return _recommendedSum; }
            set
            {
                if (string.Equals(_recommendedSum, value))
                    return;
                _recommendedSum = value;
                NotifyOfPropertyChange(() => RecommendedSum);
            }
        }

        public string Message
        {
            get { return _message; }
            set
            {
                if (string.Equals(_message, value))
                    return;
                _message = value;
                NotifyOfPropertyChange(() => Message);
            }
        }

        /// <summary>
        /// The checks run in a fixed order: no recipients exits silently, a blank or
        /// whitespace-only amount shows a status message, then the message text is checked. Only
        /// RequiredSum is tested for emptiness; RecommendedSum is sent as it is.
        /// </summary>
        public void CreateClick()
        {
            DemoService.CheckDemoMode();

            if (Contacts == null || Contacts.Count == 0)
                return;

            if (string.IsNullOrWhiteSpace(RequiredSum))
            {
                _statusMessageService.SetDataToShow(LocalizeStrings.Get("Укажите сумму"));
                return;
            }

            var message = Message;
            // The helper takes the text by ref and returns an error string. The text it hands back
            // is written to Message only when an error comes back, so the field shows the text
            // that was rejected.
            var error = Helpers.CheckUnavailableSymbols(ref message, LocalizeStrings.Get("Сообщение"));
            if (!string.IsNullOrEmpty(error))
            {
                Message = message;
                _statusMessageService.SetDataToShow(error);
                return;
            }

            AddTask(Create);
        }

        /// <summary>
        /// Cancellation is checked only after the manager call returns. Then, as with a false
        /// result, the flag is not set and the screen stays open.
        /// </summary>
        private async Task Create(CancellationToken token)
        {
            var created = await _crowdgiftingManager.CreateOutgoingCroudgifting(Message, Contacts, RequiredSum, RecommendedSum);
            if (token.IsCancellationRequested || !created)
                return;

            _crowdgiftingManager.WasNewOutgoingRequest = true;
            // Passes an empty CrowdgiftingParameter. The list screen resets WasNewOutgoingRequest
            // to false once all its lists have loaded.
            NavigationService.NavigateToViewModelAndDeletePrevious<CrowdgiftingViewModel>(new CrowdgiftingParameter());
        }
    }
}
