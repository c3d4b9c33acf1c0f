/*
 * Fetches a thanks balance through the UFS request stack: the constructor hands its four services
 * to UfsRequestManagerBase, and ThanksAmount passes the caller's URL to the base Get, which
 * returns the reply as ThanksBalanceResponse.
 */
using System.Threading.Tasks;
using Jaltario.Core;
using Jaltario.Fraud;
using Jaltario.RequestManagers.Ufs;
using Jaltario.Stands.Ufs;

namespace Jaltario.Thanks
{
    public class ThanksRequestManager : UfsRequestManagerBase, IThanksRequestManager
    {
        public ThanksRequestManager(IUfsStandsFactory ufsStandsFactory,
                                    IUfsAuthService ufsAuthService,
                                    IFraudManager fraudManager,
                                    IAppInfo appInfo)
            : base(ufsStandsFactory,
                   ufsAuthService,
                   fraudManager,
                   appInfo)
        {
        }

        public Task<ThanksBalanceResponse> ThanksAmount(string url)
        {
            // The url is used exactly as given; no gate or query string is added here.
            return Get<ThanksBalanceResponse>(url);
        }
    }
}
