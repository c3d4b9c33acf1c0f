/*
 * Shows the user's categories and lets the user remove, edit or create one. Removal first asks the
 * request manager for the category's operations over the past year, and deletes the category only
 * when none come back. After a successful delete, the item is dropped from the shown collection
 * and the alf manager is flagged as changed. Requests run through AddTask, whose results carry a
 * cancellation flag that is checked before each result is used.
 */
using System;
using System.Collections.ObjectModel;
using Caliburn.Micro;
using JetBrains.Annotations;
using Jaltario.Alf;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core.Extensions;
using Jaltario.Pages.Alf;
using Jaltario.RequestManagers.Erib;

namespace Jaltario.ViewModels.Alf
{
    public class UserCategoriesViewModel : PopupLoadingViewModel
    {
        #region Fields

        [NotNull]
        private readonly IEribRequestManager _eribRequestManager;

        [NotNull]
        private readonly IStatusMessageService _statusMessageService;

		[NotNull]
		private readonly IAlfManager _alfManager;

        /// <summary>
        /// The setter stores the given collection reference, so removals below change the caller's
        /// collection as well.
        /// </summary>
        private ObservableCollection<AlfSegment> _parameter;

		#endregion

		#region Properties

		public ObservableCollection<AlfSegment> Parameter
        {
            get { return _parameter; }
            set
            {
                if (Equals(_parameter, value))
                {
                    return;
                }

                _parameter = value;

                NotifyOfPropertyChange(() => UserCategories);
                NotifyOfPropertyChange(() => Parameter);
            }
        }

        /// <summary>
        /// Returns the same collection as Parameter; RemoveCategory mutates it directly.
        /// </summary>
        public ObservableCollection<AlfSegment> UserCategories
        {
            get { return Parameter; }
        }

        #endregion

        #region Construction

        public UserCategoriesViewModel([NotNull] IEribRequestManager eribRequestManager, [NotNull] IStatusMessageService statusMessageService, [NotNull] IAlfManager alfManager)
        {
            _eribRequestManager = eribRequestManager;
            _statusMessageService = statusMessageService;
	        _alfManager = alfManager;
        }

        #endregion

        #region Methods

        public async void RemoveCategory(AlfSegment segment)
        {
            // The check covers one year back to now, with cash and other accounts included, so
            // operations from those sources also block deletion.
            var request = new AlfFinancesOperationsListRequest
            {
                from = DateTime.Now.AddYears(-1),
                to = DateTime.Now,
                categoryId = segment.Id,
                showCash = true,
                showCashPayments = true,
                showOtherAccounts = true
            };

            var result = await AddTask(_eribRequestManager.AlfFinancesOperationsList(request.GetShortData()));

            // If the request is canceled or returns null, the method ends silently and the
            // category stays.
            if (result.IsCanceled == false && result.Result != null)
            {
                if (result.Result.Operations.IsEmpty() == false)
                {
                    // A message naming the category is shown, and no remove request is sent.
                    _statusMessageService.SetDataToShow(string.Format("В категории \"{0}\" уже есть операции. Удаление невозможно.", segment.Name));
                    return;
                }

                var removeResult = await AddTask(_eribRequestManager.AlfFinancesCategoryRemove(segment.Id));

                // The local item is removed only after the server returns a result, whose status
                // is shown to the user.
                if (removeResult.IsCanceled == false && removeResult.Result != null)
                {
                    _statusMessageService.SetDataToShow(removeResult.Result.Status);
                    UserCategories.Remove(segment);
	                _alfManager.IsChanged = true;
                }
            }
        }

        public void ItemOnClick(AlfSegment segment)
        {
            // Editing passes only the chosen segment, while creating passes the whole category
            // collection instead.
            NavigationService.NavigateToViewModel<CreateCategoryViewModel>(new CreateCategoryParameter
            {
                EditingCategory = segment
            });
        }

        public void GoToCreateCategory()
        {
            NavigationService.NavigateToViewModel<CreateCategoryViewModel>(new CreateCategoryParameter {Categories = UserCategories});
        }

        #endregion
    }
}
