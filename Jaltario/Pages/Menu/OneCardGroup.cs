/*
 * Builds a products menu group that is enabled only when the current cluster's general view model
 * type is OneCard. Loading fetches products from the products manager, removes blocked cards
 * unless the user setting shows them, appends cached targets, and replaces all items in one step.
 * The blocked-card setting seen at the last load is stored, so activation reloads the group when
 * that setting has changed. GetTemplateKey picks a display template from each item's type and
 * state.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.GeneralGroups;
using Jaltario.Personalization;
using Jaltario.ViewModels;
using Jaltario.WindowsPhone.Pages.Products;

namespace Jaltario.Pages.Menu
{
	public class OneCardGroup : ProductsGroup
	{
		private readonly IProductsManager _productsManager;
		private readonly IClusterManager _clusterManager;

		/// <summary>
		/// Value of ShowBlockCard at the last load, compared in OnActivate to detect a change.
		/// </summary>
		private bool _showBlockedCard;
		/// <summary>
		/// Targets from the last successful target load, reused while the products manager reports
		/// them as not updated.
		/// </summary>
		private List<Target> _lastTargets;

		protected override bool SaveGroupState
		{
			get { return false; }
		}

		protected override GroupState DefaultGroupState
		{
			get { return GroupState.Maximized; }
		}

		public override bool IsEnabled
		{
			get { return _clusterManager.GetCurrentCluster().GetGeneralViewModelType() == GeneralViewModelType.OneCard; }
		}

		public OneCardGroup(IProductsManager productsManager, IClusterManager clusterManager)
		{
			_productsManager = productsManager;
			_clusterManager = clusterManager;
		}

		protected override void OnActivate()
		{
			base.OnActivate();
			if (_showBlockedCard != _userSettings.ShowBlockCard)
			{
				// Clearing _isLoaded stops LoadInternal from returning early, so the product list
				// is rebuilt with the new filter.
				_isLoaded = false;
				Load(false, new CancellationToken());
			}
		}

		protected override GroupHeaderContent GetHeaderContent()
		{
			return new GroupHeaderContent();
		}

		protected override string GetHeaderTemplateKey()
		{
			return "EmptyHeaderTemplate";
		}

		protected override async Task<bool> LoadInternal(bool isMustUpdate, CancellationToken token)
		{
			if (_isLoaded && !isMustUpdate)
			{
				return true;
			}

			var task = AddTask(_productsManager.GetProductsAsync(isMustUpdate));

			var result = await task;
			if (result.IsCanceled || result.Result == null || token.IsCancellationRequested)
			{
				return false;
			}

			// An empty product list leaves the group unloaded, so the next load fetches again.
			_isLoaded = result.Result.Count > 0;

			var loadTargetResult = await LoadTargets(isMustUpdate, token);

			var lastProducts = new List<IProduct>(result.Result);
			_showBlockedCard = _userSettings.ShowBlockCard;
			if (!_showBlockedCard)
			{
				lastProducts.RemoveAll(x => x is Card && ((Card) x).State.Value == CardState.Blocked);
			}

			// If the target load failed, targets are left out even when an earlier list is cached.
			if (loadTargetResult && _lastTargets != null)
			{
				lastProducts.AddRange(_lastTargets);
			}

			ReplaceAllItems(lastProducts);

			// True only when products exist and targets were loaded or were already current.
			return _isLoaded && loadTargetResult;
		}

		private async Task<bool> LoadTargets(bool isMustUpdate, CancellationToken token)
		{
			// When the manager reports no target update, the cached _lastTargets are kept and the
			// load counts as successful.
			if (!_productsManager.IsTargetsUpdated(_lastTargets))
			{
				return true;
			}

			var task = AddTask(_productsManager.LoadTargets(isMustUpdate));

			var manualResult = await task;
			if (manualResult.IsCanceled || manualResult.Result == null || token.IsCancellationRequested)
			{
				return false;
			}

			_lastTargets = manualResult.Result;

			return true;
		}

		public override string GetTemplateKey(object item)
		{
			var card = item as Card;
			if (card != null)
			{
				// The checks run in priority order: a card that is both blocked and arrested gets
				// the blocked template.
				if (card.State.Value == CardState.Blocked)
				{
					return "ProductCardBlockedTemplate";
				}

				if (card.Arrested.Value)
				{
					return "ProductCardArrestedTemplate";
				}

				if (card.IsDelivery)
				{
					return "ProductCardDeliveryTemplate";
				}

				return "ProductCardTemplate";
			}

			var account = item as Account;
			if (account != null)
			{
				if (account.Arrested.Value)
				{
					return "ProductAccountArrestedTemplate";
				}
				return "ProductAccountTemplate";
			}

			var imAccount = item as ImAccount;
			if (imAccount != null)
			{
				if (imAccount.Arrested.Value)
				{
					return "ProductImAccountArrestedTemplate";
				}
				return "ProductImAccountTemplate";
			}

			var target = item as Target;
			if (target != null)
			{
				return "ProductTargetTemplate";
			}

			// Any other item type gets no template key.
			return null;
		}
	}
}
