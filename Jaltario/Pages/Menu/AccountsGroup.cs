/*
 * Shows the user's accounts as one group of the menu list, built on the general products group.
 * Initialize looks up the account-opening bank service, which the empty-group placeholder invokes
 * when tapped. LoadInternal fetches products through the products manager and then fills the group
 * with the manager's accounts. GetTemplateKey chooses the item template from each account's
 * arrested flag.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.GeneralGroups;
using Jaltario.ViewModels;
using System.Collections.Generic;

namespace Jaltario.Pages.Menu
{
	public class AccountsGroup : ProductsGroup
	{
		private readonly IProductsManager _productsManager;
		private readonly IBankServicesManager _bankServicesManager;

		public override List<GeneralGroupsStatisticActionType> SpecializedStatisticActionTypes { get; } = new List<GeneralGroupsStatisticActionType>()
		{
			GeneralGroupsStatisticActionType.Transfer,
			GeneralGroupsStatisticActionType.OpenAccount,
		};
		private IBankService _accountOpening;

		public AccountsGroup(IProductsManager productsManager, IBankServicesManager bankServicesManager)
		{
			_productsManager = productsManager;
			_bankServicesManager = bankServicesManager;
		}

		public override void Initialize()
		{
			base.Initialize();
			// Must run before EmptyItemAction, which calls this service without a null check.
			_accountOpening = _bankServicesManager.GetServiceByType(BankServiceType.AccountOpening);
		}

		protected override GroupHeaderContent GetHeaderContent()
		{
			return new GroupHeaderContent
			{
				Label = LocalizeStrings.Get("Вклады и счета")
			};
		}

		protected override EmptyItemContent GetEmptyItemContent()
		{
			return new EmptyItemContent
			{
				ImageUrl = "/Resources/Images/ProductIcon/accountEmpty.png",
				Name = LocalizeStrings.Get("Открыть вклад"),
			};
		}

		protected override void EmptyItemAction()
		{
			_accountOpening.WithAnalitycsParam("group empty").Invoke();
		}

		/// <summary>
		/// Returns false without touching the items when the fetch is cancelled, yields null, or
		/// the token fires. Otherwise it replaces all items with the manager's accounts.
		/// </summary>
		protected override async Task<bool> LoadInternal(bool isMustUpdate, CancellationToken token)
		{
			if (_isLoaded && !isMustUpdate)
			{
				return true;
			}
			TaskCancellable<List<IProduct>> products = await AddTask(_productsManager.GetProductsAsync(isMustUpdate));

			if (products.IsCanceled || products.Result == null || token.IsCancellationRequested)
			{
				return false;
			}
			// Loaded only counts when at least one product came back, so an empty result is
			// fetched again on the next non-forced load.
			_isLoaded = products.Result.Count > 0;
			ReplaceAllItems(_productsManager.GetAccounts());
			return _isLoaded;
		}

		public override string GetTemplateKey(object item)
		{
			// Non-account items get a null key.
			var i = item as Account;
			if (i != null)
			{
				if (i.Arrested.Value)
				{
					return "ProductAccountArrestedTemplate";
				}
				return "ProductAccountTemplate";
			}
			return null;
		}
	}
}
