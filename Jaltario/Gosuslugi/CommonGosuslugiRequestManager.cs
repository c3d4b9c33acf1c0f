/*
 * Downloads a document at a given path: DownloadDocumentAsync passes the path to the inherited
 * AuthGet and returns the result as UfsContainer<DocumentResponse>.
 */
using System.Threading.Tasks;
using Jaltario.Core;
using Jaltario.Fraud;
using Jaltario.RequestManagers.Ufs;
using Jaltario.Stands.Ufs;

namespace Jaltario.Gosuslugi
{
    public class CommonGosuslugiRequestManager:UfsRequestManagerBase, ICommonGosuslugiRequestManager
    {
        public CommonGosuslugiRequestManager(IUfsStandsFactory ufsStandsFactory, IUfsAuthService ufsAuthService, IFraudManager fraudManager, IAppInfo appInfo) : 
            base(ufsStandsFactory, ufsAuthService, fraudManager, appInfo)
        {
        }

        public Task<UfsContainer<DocumentResponse>> DownloadDocumentAsync(string path)
        {
            // The path goes through unchanged, with no Host prefix, and both other arguments are
            // null.
            return AuthGet<UfsContainer<DocumentResponse>>(path, null, null);
        }
    }
}
