/*
 * Shows the user's loans as a products group on the menu. The group starts collapsed to Minimal
 * and does not save its expanded state. LoadInternal fetches the loan list through the products
 * manager, keeps it in _loans and replaces the group's items. When the group is shown beyond
 * Minimal, it then asks the details manager to fill in each loan that has no Balance yet.
 */
#region Using Directives



using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Jaltario.Api.Interfaces;
using Jaltario.Common;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core.Extensions;
using Jaltario.Core.Interfaces;
using Jaltario.Core.Logging;
using Jaltario.GeneralGroups;
using Jaltario.Infrastructure;
using Jaltario.Messenger;
using Jaltario.Payments.Configurations;
using Jaltario.ViewModels.Menu.Info;
using Jaltario.Bars;
using Jaltario.Common.Enums;
using Jaltario.Core.Caching.Managers;
using Jaltario.Core.Threading;
using Jaltario.Pages.Search;
using Jaltario.ViewModels;
using Jaltario.ViewModels.PaymentDetails;

#endregion

namespace Jaltario.Pages.Menu
{
	public class LoanGroup : ProductsGroup
	{
		#region Readonly Fields

		private readonly IProductsManager _productsManager;
        private readonly IProductDetailsManager _productDetailsManager;

        #endregion

		#region fields
        /// <summary>
        /// Last loan list received. LoadFullInfo walks it to request details for loans whose
        /// Balance is still null.
        /// </summary>
        private List<Loan> _loans;
		#endregion
		#region Protected Properties

		protected override bool SaveGroupState
		{
			get { return false; }
		}

		protected override GroupState DefaultGroupState
		{
			get { return GroupState.Minimal; }
		}

		#endregion

		#region Constructors

		public LoanGroup(IProductsManager productsManager, IProductDetailsManager productDetailsManager)
		{
			_productsManager = productsManager;
		    _productDetailsManager = productDetailsManager;
		}

		#endregion
		
		#region Protected Methods

		protected override GroupHeaderContent GetHeaderContent()
		{
			return new GroupHeaderContent
			{
				Label = LocalizeStrings.Get("Кредиты")
			};
		}

		protected override EmptyItemContent GetEmptyItemContent()
		{
			return new EmptyItemContent
			{
				ImageUrl = "/Resources/Images/ProductIcon/loanEmpty.png",
				Name = LocalizeStrings.Get("Нет действующих кредитов")
			};
		}

		/// <summary>
		/// The detail pass runs only when the group is not Minimal. The returned value reflects the
		/// list load alone.
		/// </summary>
		protected override async Task<bool> LoadInternal(bool isMustUpdate, CancellationToken token)
		{
			var isLoaded = await LoadLoans(isMustUpdate, token);

            if (State != GroupState.Minimal)
		        LoadFullInfo(_loans);

            return isLoaded;
		}

        private async Task<bool> LoadLoans(bool isMustUpdate, CancellationToken token)
        {
            // Once loaded, the cached list is kept unless isMustUpdate is set, so repeated loads
            // skip the manager request.
            if (_isLoaded && !isMustUpdate)
                return true;

            // Awaiting the task from AddTask yields the finished inner task, whose IsCanceled and
            // Result are checked below.
            var taskLoad = AddTask(_productsManager.GetLoansAsync(isMustUpdate));

            var result = await taskLoad;
            // A cancelled request, a null list or a cancelled token leaves _loans, the items and
            // _isLoaded unchanged and reports false.
            if (result.IsCanceled || result.Result == null || token.IsCancellationRequested)
                return false;

            _isLoaded = true;
            // _loans must be set before LoadInternal calls LoadFullInfo, which returns at once
            // while it is null.
            _loans = result.Result;
            ReplaceAllItems(result.Result);
            return _isLoaded;
        }

        private async Task LoadFullInfo(List<Loan> loans)
	    {

            if (_loans == null)
		        return;

            // Перед загрузкой определённых данных проставим им показ Загрузки 
	        foreach (var loan in loans)
	            if (loan.Balance == null)
	                loan.LoadingStateString = LocalizeStrings.Get("Загрузка...");


	        // Loading text is set in a separate first pass so every pending loan shows it at once.
	        // This second pass then requests details one loan at a time, and each loan's text is
	        // cleared only after its own request finishes.
	        foreach (var loan in loans)
	            if (loan.Balance == null)
	            {
	                await _productDetailsManager.GetDetails(loan);
                    loan.LoadingStateString = string.Empty;
	            }
	    }
	    #endregion

		#region Public Methods

	    public override string GetTemplateKey(object item)
	    {
	        // Any item that is not a Loan gets no template key.
	        if (item is Loan)
	            return "ProductLoanTemplate";
	        return null;
	    }

	    #endregion
	}
}
