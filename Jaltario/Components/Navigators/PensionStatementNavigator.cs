/*
 * Workflow navigator for the pension statement flow, adding two gates on top of the base workflow
 * checks: government services plus pension service permission, and pension certificate plus
 * pension report permission.
 */
using Jaltario.Common;
using Jaltario.Common.Configuration;
using Jaltario.Utils;
using Jaltario.Components.TemplateSelectors;
using Jaltario.Workflow;
using Jaltario.Common.Interfaces;


namespace Jaltario.Components.Navigators
{
	public class PensionStatementNavigator : WorkflowNavigator
	{
		public bool IsGovServiceEnabled => _appConfigurations.GovernmentServices && (bool)_userConfigurations.PensionServicePermission;

		public bool IsPensionStatement => _appConfigurations.PensionCertificate && (bool)_userConfigurations.PensionReportPermission;

		public override bool CanNavigate => base.CanNavigate && IsGovServiceEnabled && IsPensionStatement;

		protected override FlowType FlowType { get; } = FlowType.EsiaPensionStatement;

		public PensionStatementNavigator(IAdvancedNavigationService navigationService, IStatusMessageService statusMessageServise, IAppConfigurations appConfigurations, IUserConfigurations userConfigurations, IProfileManager profileManager)
			: base(navigationService, statusMessageServise, appConfigurations, userConfigurations, profileManager)
		{
		}

		protected override void InitInternal()
		{
			base.InitInternal();

			// A null parameter means the base found no UfsId or no UDBO; any message it set is
			// kept.
			if (NavigationParameterInternal == null)
			{
				return;
			}

			if (!IsGovServiceEnabled || !IsPensionStatement)
			{
				// Set only when a parameter exists but a gate fails, so the refusal explains that
				// the service is temporarily unavailable.
				MessageCanNotNavigate = Common.Utils.LocalizeStrings.Get("Услуга временно недоступна");
			}
		}
	}
}
