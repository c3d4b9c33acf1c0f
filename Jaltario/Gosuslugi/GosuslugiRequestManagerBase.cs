/*
 * Base for managers that list items at a per-service address. Subclasses supply Host, and
 * ListAsync builds Host plus /list and sends it through the inherited AuthGet.
 */
using System.Threading.Tasks;
using Jaltario.Core;
using Jaltario.Fraud;
using Jaltario.RequestManagers.Ufs;
using Jaltario.Stands.Ufs;

namespace Jaltario.Gosuslugi
{
    public abstract class GosuslugiRequestManagerBase : UfsRequestManagerBase, IGosuslugiRequestManager
    {
        /// <summary>
        /// Read on each ListAsync call and not cached.
        /// </summary>
        protected abstract string Host { get; }

        protected GosuslugiRequestManagerBase(IUfsStandsFactory ufsStandsFactory, IUfsAuthService ufsAuthService,
            IFraudManager fraudManager, IAppInfo appInfo) 
            : base (ufsStandsFactory, ufsAuthService, fraudManager, appInfo) {}

        /// <summary>
        /// Virtual, so a subclass can replace this GET, as the pension statement manager does with
        /// a POST.
        /// </summary>
        public virtual Task<UfsContainer<ListResponse>> ListAsync()
        {
            return AuthGet<UfsContainer<ListResponse>>(string.Format("{0}/list", Host), null, null);
        }
    }
}
