/*
 * Fetches the pension statement list from the current stand's GosPensionStatement address.
 */
using System.Threading.Tasks;
using Jaltario.Core;
using Jaltario.Fraud;
using Jaltario.RequestManagers.Ufs;
using Jaltario.Stands.Ufs;

namespace Jaltario.Gosuslugi
{
    public class GosPensionStatementRequestManager:GosuslugiRequestManagerBase
    {
        /// <summary>
        /// Read on each call, so the URL follows whatever CurrentStand returns at that moment.
        /// </summary>
        protected override string Host
        {
            get { return CurrentStand.GosPensionStatement; }
        }

        public GosPensionStatementRequestManager(IUfsStandsFactory ufsStandsFactory, IUfsAuthService ufsAuthService, IFraudManager fraudManager, IAppInfo appInfo) 
            : base (ufsStandsFactory, ufsAuthService, fraudManager, appInfo) {}

        public override Task<UfsContainer<ListResponse>> ListAsync()
        {
            // Unlike the base GET, this posts an empty anonymous object to Host followed by /list,
            // for example "h" becomes "h/list".
            return AuthPost<UfsContainer<ListResponse>>(string.Format("{0}/list", Host), new {}, null);
        }
    }
}
