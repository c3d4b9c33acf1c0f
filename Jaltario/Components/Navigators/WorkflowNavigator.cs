/*
 * Abstract base for navigators that open a Ufs history operation in the workflow view instead of
 * the payment form. InitInternal either builds a WorkflowParametrs from the subclass's FlowType
 * and the operation's UfsId, or records why it cannot. Until it succeeds the parameter stays null
 * and CanNavigate is false; CanNotNavigateAction then shows the recorded message for Ufs
 * operations, or falls back to the payment navigator's message.
 */
using System;

using Jaltario.Utils;
using Jaltario.ViewModels.Workflow;
using Jaltario.Payments;
using Jaltario.Workflow;
using Jaltario.Common;
using Jaltario.Common.Configuration;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Utils;

namespace Jaltario.Components.Navigators
{
	public abstract class WorkflowNavigator : PaymentNavigator
	{
		protected readonly IUserConfigurations _userConfigurations;
		protected readonly IProfileManager _profileManager;
		protected object NavigationParameterInternal;
		protected string MessageCanNotNavigate;

		public override object NavigationParameter
		{
			get { return NavigationParameterInternal; }
		}

		public override Type NavigationType { get; } = typeof (WorkflowViewModel);

		public override bool CanNavigate
		{
			get
			{
				// Inverts the payment check on the Ufs flag: here the operation must be a shown
				// Ufs one.
				return IsShowUfsOperation && _profileManager.HaveUdbo && NavigationParameterInternal != null;
			}
		}

		protected WorkflowNavigator(
			IAdvancedNavigationService navigationService,
			IStatusMessageService statusMessageServise,
			IAppConfigurations appConfigurations,
			IUserConfigurations userConfigurations,
			IProfileManager profileManager)
			: base(navigationService, statusMessageServise, appConfigurations)
		{
			_userConfigurations = userConfigurations;
			_profileManager = profileManager;
		}

		public override void CanNotNavigateAction()
		{
			if (IsShowUfsOperation && !string.IsNullOrEmpty(MessageCanNotNavigate))
			{
				_statusMessageService.SetDataToShow(MessageCanNotNavigate);
				return;
			}

			base.CanNotNavigateAction();
		}

		protected abstract FlowType FlowType { get; }

		protected override void InitInternal()
		{
			base.InitInternal();

			// With no UfsId, neither parameter nor message is set, so the refusal falls back to
			// the configured Ufs alert.
			if (string.IsNullOrEmpty(Operation.UfsId))
			{
				return;
			}

			var startContent = new { Document = new { Id = Operation.UfsId } };

			if (!_profileManager.HaveUdbo)
			{
				MessageCanNotNavigate = LocalizeStrings.Get("Для того чтобы воспользоваться услугой, вам необходимо обратиться в банк и заключить договор универсального банковского обслуживания (УДБО).");
				return;
			}

			NavigationParameterInternal = new WorkflowParametrs
			{
				FlowType = FlowType,
				StartContent = startContent
			};
		}
	}
}
