/*
 * Gates the pension transfer workflow on app-wide and per-user switches, on top of the base
 * navigator's own check. When initialized with a navigation parameter, it may also set the message
 * shown when navigation is refused.
 */
using System.Collections.Concurrent;
using Jaltario.Common;
using Jaltario.Common.Configuration;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Utils;
using Jaltario.Utils;
using Jaltario.Workflow;

namespace Jaltario.Components.Navigators
{
    public class PensionTransferNavigator : WorkflowNavigator
    {
        /// <summary>
        /// True only when the app enables government services and the user has pension service
        /// permission; the permission is not read when the app flag is false.
        /// </summary>
        public bool IsGovServiceEnabled
        {
            get { return _appConfigurations.GovernmentServices && (bool)_userConfigurations.PensionServicePermission; }
        }

        public bool IsPensionTransfer
        {
            get { return _appConfigurations.PensionTransfer && (bool)_userConfigurations.PensionTransferPermission;}
        }
        
        /// <summary>
        /// All three checks must pass, and the base check runs first, so a false result there skips
        /// the other two.
        /// </summary>
        public override bool CanNavigate
        {
            get
            {
                return base.CanNavigate && IsGovServiceEnabled && IsPensionTransfer;
            }
        }

        protected override FlowType FlowType { get; } = FlowType.PensionTransfer;

        public PensionTransferNavigator(IAdvancedNavigationService navigationService, IStatusMessageService statusMessageServise, IAppConfigurations appConfigurations, IUserConfigurations userConfigurations, IProfileManager profileManager)
            : base(navigationService, statusMessageServise, appConfigurations, userConfigurations, profileManager)
        {
        }

        protected override void InitInternal()
        {
            base.InitInternal();
            // Without a navigation parameter, the refusal message stays as the base initialization
            // left it.
            if (NavigationParameterInternal == null)
            {
                return;
            }

            if (IsGovServiceEnabled || IsPensionTransfer)
            {
                MessageCanNotNavigate = LocalizeStrings.Get("Услуга временно недоступна");
            }
        }
        
    }
}
