/*
 * Shows three request lists (incoming, outgoing and archive) loaded one after another from the
 * crowdgifting manager each time the screen is activated, and sends item taps to the matching
 * details screen. Each list is replaced whole rather than edited in place, so every load raises
 * one change notice per list. Archive items can be of either kind, and ArchiveItemClick picks the
 * details screen by runtime type. A full load clears the manager's WasNewOutgoingRequest flag,
 * which the creation screen sets.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Jaltario.Crowdgifting;

namespace Jaltario.ViewModels.Payments.Crowdgifting
{
    /// <summary>
    /// Переводы по запросу: входящие и исходящие активные запросы и архив. Нажатие на запрос
    /// открывает его детали, кнопка создания - новый запрос денег.
    /// </summary>
    public class CrowdgiftingViewModel : PopupLoadingViewModel
    {
        private readonly ICrowdgiftingManager _crowdgiftingManager;

        /// <summary>
        /// Set by navigation; nothing in this class reads it.
        /// </summary>
        private CrowdgiftingParameter _parameter;
        private List<IncomingCrowdgiftingRequest> _incomingItems;
        private List<OutgoingCrowdgiftingRequest> _outgoingItems;
        private List<CrowdgiftingRequest> _archiveItems;

        public CrowdgiftingViewModel(ICrowdgiftingManager crowdgiftingManager)
        {
            _crowdgiftingManager = crowdgiftingManager;
        }

        public CrowdgiftingParameter Parameter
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

        public List<IncomingCrowdgiftingRequest> IncomingItems
        {
            get { return _incomingItems; }
            set
            {
                if (Equals(_incomingItems, value))
                    return;
                _incomingItems = value;
                NotifyOfPropertyChange(() => IncomingItems);
            }
        }

        public List<OutgoingCrowdgiftingRequest> OutgoingItems
        {
            get { return _outgoingItems; }
            set
            {
                if (Equals(_outgoingItems, value))
                    return;
                _outgoingItems = value;
                NotifyOfPropertyChange(() => OutgoingItems);
            }
        }

        public List<CrowdgiftingRequest> ArchiveItems
        {
            get { return _archiveItems; }
            set
            {
                if (Equals(_archiveItems, value))
                    return;
                _archiveItems = value;
                NotifyOfPropertyChange(() => ArchiveItems);
            }
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            // A new outgoing request or an answered incoming one changes the lists, so they are
            // reloaded on every activation.
            AddTask(LoadLists);
        }

        /// <summary>
        /// The three calls run one after another, not in parallel, with a cancellation check after
        /// each. A cancel after the first call leaves IncomingItems new and the other two lists
        /// from the previous load. A null answer becomes an empty list, so a list assigned here is
        /// never null.
        /// </summary>
        private async Task LoadLists(CancellationToken token)
        {
            var incoming = await _crowdgiftingManager.GetCrowdgiftingIncomingItemList();
            if (token.IsCancellationRequested)
                return;
            IncomingItems = incoming ?? new List<IncomingCrowdgiftingRequest>();

            var outgoing = await _crowdgiftingManager.GetCrowdgiftingOutgoingItemList();
            if (token.IsCancellationRequested)
                return;
            OutgoingItems = outgoing ?? new List<OutgoingCrowdgiftingRequest>();

            var archive = await _crowdgiftingManager.GetCrowdgiftingArchiveItemList();
            if (token.IsCancellationRequested)
                return;
            ArchiveItems = archive ?? new List<CrowdgiftingRequest>();
            // Reached only when all three lists arrived without cancellation, so the flag stays
            // set if loading is cut short.
            _crowdgiftingManager.WasNewOutgoingRequest = false;
        }

        public void IncomingItemClick(IncomingCrowdgiftingRequest item)
        {
            NavigationService.NavigateToViewModel<IncomingDetailsCrowdgiftingViewModel>(new CrowdgiftingParameter { CrowdgiftingItem = item });
        }

        /// <summary>
        /// Takes the base type so that ArchiveItemClick can pass archived items through. Each tap
        /// builds a new CrowdgiftingParameter holding the item.
        /// </summary>
        public void OutgoingItemClick(CrowdgiftingRequest item)
        {
            NavigationService.NavigateToViewModel<OutgoingDetailsCrowdgiftingViewModel>(new CrowdgiftingParameter { CrowdgiftingItem = item });
        }

        /// <summary>
        /// Only an IncomingCrowdgiftingRequest goes to the incoming details. Every other item,
        /// including any other subtype of CrowdgiftingRequest, opens the outgoing details screen.
        /// </summary>
        public void ArchiveItemClick(CrowdgiftingRequest item)
        {
            if (item is IncomingCrowdgiftingRequest)
            {
                IncomingItemClick((IncomingCrowdgiftingRequest)item);
                return;
            }

            OutgoingItemClick(item);
        }

        /// <summary>
        /// The demo-mode check runs before navigation; the first creation step gets no parameter.
        /// </summary>
        public void CreateClick()
        {
            DemoService.CheckDemoMode();
            NavigationService.NavigateToViewModel<CreateCrowdgiftingViewModel>();
        }
    }
}
