/*
 * Shows the user's targets as a products group and offers creating one when the group is empty.
 * Initialize looks up the TargetMoney bank service, which EmptyItemAction later invokes, so
 * Initialize must run before the empty item is used. LoadInternal asks the products manager
 * whether targets changed since the last list it got. Only then does it load them, remember them
 * in _lastTargets and replace the items. Whether the group is enabled depends on the user's
 * targets permission.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using BarcodeLib.BarcodeReader.mobile;
using BarcodeLib.Helpers;
using Caliburn.Micro;
using Jaltario.Api.Interfaces;
using Jaltario.Common;
using Jaltario.Common.Configuration;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core.Extensions;
using Jaltario.Core.Interfaces;
using Jaltario.Core.Logging;
using Jaltario.GeneralGroups;
using Jaltario.Infrastructure;
using Jaltario.Messenger;
using Jaltario.Resources.Strings;
using Jaltario.ViewModels;
using Jaltario.ViewModels.Menu.Info.Target;
using Jaltario.ViewModels.Menu.Targets.Opening;
using Jaltario.Common.Enums;
using Jaltario.Core.Caching.Managers;
using Jaltario.Core.Threading;
using Jaltario.Payments.Commands;
using Jaltario.Pages.Search;
using Jaltario.ViewModels.PaymentDetails;
using Jaltario.ViewModels.Search;

#endregion

namespace Jaltario.Pages.Menu
{
	public class TargetsGroup : ProductsGroup
	{
		#region Readonly Fields

		private readonly IProductsManager _productsManager;
		private readonly IUserConfigurations _userConfigurations;

		#endregion
        private readonly IBankServicesManager _bankServicesManager;

        #region fields

	    /// <summary>
	    /// Null until Initialize assigns it from the bank services manager.
	    /// </summary>
	    private IBankService _targetOpening;
        /// <summary>
        /// Last list shown, passed to IsTargetsUpdated so that unchanged targets are not reloaded.
        /// It is null before the first successful load.
        /// </summary>
        private List<Target> _lastTargets;

        #endregion

		#region Public Properties

        public override bool IsEnabled => (bool)_userConfigurations.TargetsPermission;

        public override List<GeneralGroupsStatisticActionType> SpecializedStatisticActionTypes { get; } =
            new List<GeneralGroupsStatisticActionType>
            {
                GeneralGroupsStatisticActionType.OpenTargetClick, GeneralGroupsStatisticActionType.NewTargetClick
            };

        #endregion

        #region Constructors

        public TargetsGroup(IProductsManager productsManager, IUserConfigurations userConfigurations, IBankServicesManager bankServiceManager)
		{
			_productsManager = productsManager;
			_userConfigurations = userConfigurations;
            _bankServicesManager = bankServiceManager;
		}
        #endregion

        public override void Initialize()
        {
            base.Initialize();

            _targetOpening = _bankServicesManager.GetServiceByType(BankServiceType.TargetMoney);
        }

        #region Protected Methods

        protected override GroupHeaderContent GetHeaderContent()
		{
			return new GroupHeaderContent
			{
				Label = LocalizeStrings.Get("Цели")
			};
		}

		protected override EmptyItemContent GetEmptyItemContent()
		{
			return new EmptyItemContent
			{
				ImageUrl = "/Resources/Images/ProductIcon/targetEmpty.png",
				Name = LocalizeStrings.Get("Создать цель")
			};
		}

		protected override void EmptyItemAction()
		{
			// The analytics parameter marks the launch as coming from the empty group item.
			_targetOpening.WithAnalitycsParam("group empty").Invoke();
		}

        protected override async Task<bool> LoadInternal(bool isMustUpdate, CancellationToken token)
		{
            // When the manager reports no change against _lastTargets, the current items are kept
            // and the load counts as successful. isMustUpdate affects only the LoadTargets call
            // that follows this check.
            if (!_productsManager.IsTargetsUpdated(_lastTargets))
                return true;

			var taskLoad = AddTask(_productsManager.LoadTargets(isMustUpdate));

			var result = await taskLoad;
			// Failure paths keep _lastTargets and the items unchanged and report false.
			if (result.IsCanceled || result.Result == null || token.IsCancellationRequested)
				return false;

            // Storing the new list here makes the next IsTargetsUpdated call compare against it.
            _lastTargets = result.Result;
            ReplaceAllItems(_lastTargets);

		    return true;
		}

		public override string GetTemplateKey(object item)
		{
			// Any item that is not a Target gets no template key.
			if (item is Target)
			    return "ProductTargetTemplate";
            return null;
		}

        #endregion

    }
}
