/*
 * Product group for the user's metal accounts, with a footer item that shows metal rates. The
 * group starts hidden unless a non-hidden state has been saved. Initialize adds the rates footer
 * and looks up the bank service for opening a metal account, which the empty-group item calls.
 * Each load starts a rates load first and then fetches products unless they are already cached.
 * The group cleans its rates view model together with itself.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Jaltario.Common;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core.Interfaces;
using Jaltario.GeneralGroups;
using Jaltario.ViewModels;

namespace Jaltario.Pages.Menu
{
    public class ImaGroup : ProductsGroup
    {
        private readonly IProductsManager _productsManager;
        private readonly RatesViewModel _ratesViewModel;
        private readonly IBankServicesManager _bankServicesManager;
        private IBankService _imaOpening;

        /// <summary>
        /// Adds offer and empty-group actions to the statistics actions recorded for this group.
        /// </summary>
        public override List<GeneralGroupsStatisticActionType> SpecializedStatisticActionTypes { get; } = new List<GeneralGroupsStatisticActionType>
            {
                GeneralGroupsStatisticActionType.ShowOffer,
                GeneralGroupsStatisticActionType.EmptyGroupAction
            };
        /// <summary>
        /// With Hide as the default, a user with no saved state sees this group collapsed, because
        /// GetStartState keeps a Hide result as it is.
        /// </summary>
        protected override GroupState DefaultGroupState => GroupState.Hide;

        public ImaGroup(IProductsManager productsManager,
            IBankServicesManager bankServicesManager, RatesViewModel ratesViewModel)
        {
            _productsManager = productsManager;
            _bankServicesManager = bankServicesManager;
            _ratesViewModel = ratesViewModel;
        }

        public override void Initialize()
        {
            // The base setup runs first, so the header, priority and state exist before the footer
            // is attached.
            base.Initialize();

            SetFooter(new ImaRatesGeneralItem(_ratesViewModel, this));
            // EmptyItemAction uses this service, so it relies on Initialize having run.
            _imaOpening = _bankServicesManager.GetServiceByType(BankServiceType.ImaOpening);
        }

        protected override GroupHeaderContent GetHeaderContent()
        {
            return new GroupHeaderContent { Label = LocalizeStrings.Get("Металлы") };
        }

        protected override EmptyItemContent GetEmptyItemContent()
        {
            return new EmptyItemContent
            {
                ImageUrl = "/Resources/Images/ProductIcon/imaAccountEmpty.png",
                Name = LocalizeStrings.Get("Открыть металический счет")
            };
        }

        protected override void EmptyItemAction()
        {
            // The "group empty" analytics parameter marks the account opening as started from the
            // empty group item.
            _imaOpening.WithAnalitycsParam("group empty").Invoke();            
        }

        protected override async Task<bool> LoadInternal(bool isMustUpdate, CancellationToken token)
        {
            // The rates load starts before the cache check, so rates are refreshed on every call
            // even when products are cached. Its task is not awaited.
            var ratesTask = _ratesViewModel.Load(isMustUpdate, token);
            if (_isLoaded && !isMustUpdate)
            {
                return true;
            }

            TaskCancellable<List<IProduct>> task = await AddTask(_productsManager.GetProductsAsync(isMustUpdate));
            if (task.IsCanceled || task.Result == null || token.IsCancellationRequested) return false;

            // As in the cards group, only a non-empty product list counts as loaded. The items
            // come from the manager's metal account list.
            _isLoaded = task.Result.Count > 0;
            ReplaceAllItems(_productsManager.GetImAccounts());
            return _isLoaded;
        }

        public override string GetTemplateKey(object item)
        {
            ImAccount account = item as ImAccount;
            if (account != null)
            {
                // Arrested accounts get their own template; every other metal account gets the
                // standard one.
                return account.Arrested.Value ? "ProductImAccountArrestedTemplate" : "ProductImAccountTemplate";
            }
            return null;
        }

        public override void Clean(CleaningState state)
        {
            base.Clean(state);
            _ratesViewModel.Clean();
        }
    }
}
