/*
 * Describes a server stand: the service URLs it holds, its primary service payment ids, and a
 * request object. The stand is itself an IEribRequest, so a caller can send through the stand or
 * through Request.
 */
using Jaltario.Requests.Erib;
using Jaltario.Stands.Erib;

namespace Jaltario.Stands.Erib
{
    public interface IEribStand : IEribRequest
    {
        string CsaUrl { get; }
        string EribConfigUrl { get; }
        string DepositsConfigurationsUrl { get; }
        string RecommendedServicesUrl { get; }
        string MFMUrl { get; }
        string DaldaRexPushUrl { get; }
        string CashpointsUrl { get; }
        string PartnersUrl { get; }
        /// <summary>
        /// Has the same signature as IAuthRequestManager.SetAuthenticatedHost.
        /// </summary>
        string SetAuthenticatedHost(string host);

        IPrimaryServicePaymentIds PrimaryServicePaymentIds { get; }

        IEribRequest Request { get; }
    }
}
