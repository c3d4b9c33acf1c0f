/*
 * Binds the inherited list request to the current stand's GosPensionTransfer address. Only Host is
 * overridden, so ListAsync comes from the base and sends a GET to that address plus /list.
 */
using Jaltario.Core;
using Jaltario.Fraud;
using Jaltario.RequestManagers.Ufs;
using Jaltario.Stands.Ufs;

namespace Jaltario.Gosuslugi
{
    public class GosPensionTransferRequestManager : GosuslugiRequestManagerBase
    {
        protected override string Host
        {
            get { return CurrentStand.GosPensionTransfer; }
        }

        public GosPensionTransferRequestManager(IUfsStandsFactory ufsStandsFactory, IUfsAuthService ufsAuthService,
            IFraudManager fraudManager, IAppInfo appInfo) 
            : base (ufsStandsFactory, ufsAuthService, fraudManager, appInfo) {}
    }
}
