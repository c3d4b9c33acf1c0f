/*
 * Product group that lists the user's cards in the main menu. A load fetches all products through
 * the products manager, then fills the list from the manager's card lists, including blocked cards
 * only when the user setting asks for them. The setting's value at the last load is remembered,
 * and activation reloads the group only when the setting has changed since then. Each card gets a
 * display template according to its state, and a loan card offer item opens its own details page
 * instead of the default selection.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core.Interfaces;
using Jaltario.GeneralGroups;
using Jaltario.LoanOffers;
using Jaltario.ViewModels;
using Jaltario.ViewModels.LoanCardOffer;

namespace Jaltario.Pages.Menu
{
    public class CardsGroup : ProductsGroup
    {
        private readonly IProductsManager _productsManager;
        /// <summary>
        /// ShowBlockCard value that the current item list was built with; OnActivate compares it
        /// with the live setting.
        /// </summary>
        private bool _showBlockedCard;

        /// <summary>
        /// Adds smooth scrolling to the statistics actions recorded for this group.
        /// </summary>
        public override List<GeneralGroupsStatisticActionType> SpecializedStatisticActionTypes { get; } = new List<GeneralGroupsStatisticActionType>
            {
                GeneralGroupsStatisticActionType.SmoothScroll
            };

        public CardsGroup(IProductsManager productsManager)
        {
            _productsManager = productsManager;
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            // Reloads only when the blocked-card setting has changed since the last load. Clearing
            // _isLoaded first stops LoadCards from returning the cached result.
            if (_showBlockedCard == _userSettings.ShowBlockCard) return;

            _isLoaded = false;
            Load();
        }

        protected override GroupHeaderContent GetHeaderContent()
        {
            return new GroupHeaderContent { Label = LocalizeStrings.Get("Карты") };
        }

        protected override Task<bool> LoadInternal(bool isMustUpdate, CancellationToken token)
        {
            return LoadCards(isMustUpdate, token);
        }

        private async Task<bool> LoadCards(bool isMustUpdate, CancellationToken token)
        {
            // Returns without fetching when data is already loaded and no forced update is asked
            // for.
            if (_isLoaded && !isMustUpdate)
            {
                return true;
            }

            TaskCancellable<List<IProduct>> task = await AddTask(_productsManager.GetProductsAsync(isMustUpdate));
            // A cancelled fetch, a null result or a cancelled token leaves the current items
            // unchanged and reports failure.
            if (task.IsCanceled || task.Result == null || token.IsCancellationRequested) return false;

            // _isLoaded becomes true only when the product list is non-empty, so an empty result
            // is fetched again on the next load. The task result is used only for this count; the
            // items come from the manager's card lists.
            _isLoaded = task.Result.Count > 0;
            _showBlockedCard = _userSettings.ShowBlockCard;
            ReplaceAllItems(_showBlockedCard ? _productsManager.GetCardsWithBlocked() : _productsManager.GetCards());
            return _isLoaded;
        }

        /// <summary>
        /// Checks run in priority order, so a blocked card that is also additional gets the blocked
        /// template. Any item that is neither a Card nor a loan card offer gets null.
        /// </summary>
        public override string GetTemplateKey(object item)
        {
            Card card = item as Card;
            if (card != null)
            {
                if (card.State.Value == CardState.Block) return "ProductCardBlockedTemplate";
                if (card.Arrested.Value) return "ProductCardArrestedTemplate";
                if (card.IsDelivery) return "ProductCardDeliveryTemplate";
                if (card.IsAdditionalCard) return "ProductCardAdditionalTemplate";
                return "ProductCardTemplate";
            }
            if (item is LoanCardOfferViewModel) return "ProductLoanCardOfferTemplate";

            return null;
        }

        protected override void SelectItemInternal(object item)
        {
            if (item is LoanCardOfferViewModel)
            {
                NavigationService.NavigateToViewModel<LoanCardOfferDetailsViewModel>();
                return;
            }
            base.SelectItemInternal(item);
        }
    }
}
