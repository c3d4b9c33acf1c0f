/*
 * Shows a menu group of recommended operations, fetched from the next-best-action manager only
 * once the group is expanded beyond Minimal. A non-empty result becomes the items. An empty result
 * is replaced by two string placeholders that offer a transfer or a service search. GetTemplateKey
 * maps each item to its view template, and SelectItemInternal turns a tap into an analytics event
 * plus navigation: a P2P transfer, a service search, or a repeat of the chosen operation. Clean
 * resets the loaded flag so the next load fetches again.
 */
#region Using Directives

using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Jaltario.Common.Managers;
using Jaltario.Common.Utils;
using Jaltario.Components.Controls;
using Jaltario.Core.Extensions;
using Jaltario.Core.Interfaces;
using Jaltario.Messenger;
using Jaltario.Payments;
using Jaltario.Payments.Configurations;
using Jaltario.ServicePayment;
using Jaltario.ViewModels;
using Jaltario.ViewModels.Payments.P2PTransfer;
using Jaltario.ViewModels.Search;
using Jaltario.GeneralGroups;
using Jaltario.Common.Configuration;

#endregion

namespace Jaltario.Pages.Menu
{
	public class NextBestActionGroup : MultiElementGroup
	{
		#region Readonly Constants
		
		/// <summary>
		/// These strings serve both as list items and as their own template keys, because
		/// GetTemplateKey returns a string item unchanged. SelectItemInternal recognises them by
		/// value equality.
		/// </summary>
		private readonly object _gotoTransfersTemplateName = "GotoTransfersTemplate";
		private readonly object _gotoSearchPaymentsTemplateName = "GotoSearchPaymentsTemplate";
		
		#endregion

		#region Readonly Fields

		private readonly INextBestActionManager _nextBestActionManager;
		
		#endregion

		#region Private Fields

		/// <summary>
		/// Set after a successful fetch and reset by Clean. While it is true, loads without
		/// isMustUpdate return at once.
		/// </summary>
		private bool _isLoaded;
		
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

		protected override bool UseDefaultPriorityValue => true;

	    protected override double DefaultPriorityValue => double.MaxValue;

	    #endregion

		#region Public Properties

	    public override bool IsEnabled => _appConfigurations.NextBestAction;

	    #endregion

		#region Constructors

		public NextBestActionGroup(INextBestActionManager nextBestActionManager)
		{
			_nextBestActionManager = nextBestActionManager;
		}

		#endregion
		
		#region Public Methods

		public override void HeaderClick()
		{
			base.HeaderClick();

			// State is read after base.HeaderClick has run. Minimal sends the event with Hide, and
			// any other state sends it with Show.
			var state = State == GroupState.Minimal ? "Hide" : "Show";
			AnalyticsManager.SendEvent(string.Format("Next Best Action {0}", state));
		}
		#endregion
		
		#region Protected Methods

		protected override GroupHeaderContent GetHeaderContent()
		{
			return new GroupHeaderContent
			{
				Label = LocalizeStrings.Get("Рекомендуемые операции")
			};
		}

		protected override async Task<bool> LoadInternal(bool isMustUpdate, CancellationToken token)
		{
			// A collapsed group reports not loaded and makes no request, so the list is fetched
			// only after the group leaves Minimal.
			if (State == GroupState.Minimal)
				return false;

			if (_isLoaded && !isMustUpdate)
				return true;

			var taskLoad = AddTask(_nextBestActionManager.GetPrefferedOperationsAsync(isMustUpdate));

			var result = await taskLoad;
			// A cancelled request, a null result or a cancelled token leaves the items and
			// _isLoaded as they were.
			if (result.IsCanceled || result.Result == null || token.IsCancellationRequested)
				return false;
			
			_isLoaded = true;
			// An empty but non-null list still counts as loaded. For example, zero recommendations
			// yields the two placeholders, transfer first and search second.
			if (!result.Result.IsEmpty())
				ReplaceAllItems(result.Result);
			else
				ReplaceAllItems(new[] { _gotoTransfersTemplateName, _gotoSearchPaymentsTemplateName });
			return _isLoaded;
		}

		public override string GetTemplateKey(object item)
		{
			if (item is HistoryOperation)
				return "NextBestActionTemplate";

			// Any other item that is not a string gets null.
			return item as string;
		}

		protected override void SelectItemInternal(object item)
		{
			// The demo-mode check runs before analytics or navigation for every item, placeholders
			// included.
			DemoService.CheckDemoMode();

			if (item.Equals(_gotoTransfersTemplateName))
			{
				AnalyticsManager.SendEvent("Next Best Action P2P Click");
				var p2PTransferParameters = new P2PTransferParameters { Type = TextBoxValidationType.Auto, IsOurTransfer = true };
				NavigationService.NavigateToViewModel<P2PTransferFirstStepViewModel>(p2PTransferParameters);
			}

			else if (item.Equals(_gotoSearchPaymentsTemplateName))
			{
				AnalyticsManager.SendEvent("Next Best Action Search Click");
				var arguments = new ServicesPaymentParameters();
				NavigationService.NavigateToViewModel<SearchServiceViewModel>(arguments);
			}
			else
			{
				// An item that is neither placeholder nor HistoryOperation is ignored without
				// analytics or navigation.
				var operation = item as HistoryOperation;

				if (operation == null)
					return;

				AnalyticsManager.WithParam("Form", operation.Form.Value.ToString())
					.SendEvent("Next Best Action Repeat Click");

				var headerText = LocalizeStrings.Get("ПОВТОР ОПЕРАЦИИ");

				// The repeat opens the payment screen as a transfer with a repeat-operation
				// header. The operation itself travels as a custom RepeatPaymentParams parameter,
				// marked as coming from this group.
				var arguments = new PayParameters
				{
					PaymentType = PaymentFormType.Transfer,
					StartPaymentType = PaymentFormType.Transfer,
					Header = headerText
				};
				var repeatPaymentsParams = new RepeatPaymentParams
				{
					Operation = operation,
					Type = operation.Type.Value,
					IsFromNextBestAction = true
				};

				arguments.AddCustomParameter(repeatPaymentsParams);

				NavigationService.NavigateToViewModel<ViewModels.Payments.PaymentViewModel>(arguments);
			}
		}
		
		public override void Clean(CleaningState state)
		{
			base.Clean(state);

			// Forces the next LoadInternal to fetch again even without isMustUpdate.
			_isLoaded = false;
		}

		#endregion
	}
}
