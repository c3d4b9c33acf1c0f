/*
 * Configures the Ift Erib stand with fixed service addresses, an EribRequest over
 * IgnorableSslWebHttpClient and payment ids from a nested constant class. The authenticated URL is
 * picked by finding one of the node keys of HostBlockDestinations inside the supplied host.
 * Recommended services reuse the base URL unchanged.
 */
using System.Collections.Generic;
using Jaltario.Requests.Erib;
using Jaltario.ServicePayment;
using System.Linq;

namespace Jaltario.Stands.Erib
{
	public class IftEribStand : BaseEribStand
	{
        /// <summary>
        /// Fixed payment identifiers returned through PrimaryServicePaymentIds; each
        /// PaymentElementData is built once per instance of this class.
        /// </summary>
        private class PsiPrimaryServicePaymentIds : IPrimaryServicePaymentIds
        {
            public int Mobile => 965;
            public int GKH => 966;
            public int InternetAndTV => 961;
            public int Taxes => 959;
            public PaymentElementData AnyMobile { get; } = new PaymentElementData
            {
                BillingId = "4",
                ServiceId = "27941",
                ProviderId = "27941",
            };
            public PaymentElementData Itunes { get; } = new PaymentElementData
            {
                BillingId = "4",
                ServiceId = "345866",
                ProviderId = "345866",
            };
        }

	    /// <summary>
	    /// Keys are matched as substrings of the host, and each value is the authenticated base
	    /// address for that node.
	    /// </summary>
	    private static readonly Dictionary<string, string> HostBlockDestinations = new Dictionary<string, string>
	    {
	        {"node1", "https://ift-node1-mp.testonline.bank.example:4459"},
	        {"node2", "https://ift-node2-mp.testonline.bank.example:4461"},
	        {"node4", "https://ift-node4-mp.testonline.bank.example:4492"},
	        {"node5", "https://ift-node5-mp.testonline.bank.example:4489"},
            {"node0", "https://ift-node0-mp.testonline.bank.example:4496"},
        };

	    public override string CsaUrl => "https://ift-csa-mp.testonline.bank.example:4457";

        public override string DepositsConfigurationsUrl => "https://test.stat.bank.example/PhizIC-res/mapicfg/deposit_windows_test.xml";

	    public override string CashpointsUrl => "https://geo1.bank.example";

	    public override string PartnersUrl => "https://geo1.bank.example/partners/v2";
        
        protected override void GenerateAuthenticatedUrl(string host)
        {
            // The first key found anywhere in the host wins, using case-sensitive Contains, so a
            // host containing node1 maps to the node1 entry whatever text surrounds it.
            foreach (var item in HostBlockDestinations)
            {
                if (host.Contains(item.Key))
                {
                    AuthenticatedUrl = item.Value;
                    return;
                }
            }

            // No key matched, so the code falls back to the value of the first entry the
            // dictionary enumerates.
            AuthenticatedUrl = HostBlockDestinations.First().Value;
        }

        protected override void GenerateRecommendedServicesUrl(string host)
        {
            RecommendedServicesUrl = BaseRecommendedServicesUrl;
        }

	    public override string MFMUrl => "";

	    public override string DaldaRexPushUrl => "";

	    protected override IEribRequest Request { get; } = new EribRequest<IgnorableSslWebHttpClient>();

	    public override IPrimaryServicePaymentIds PrimaryServicePaymentIds { get; } = new PsiPrimaryServicePaymentIds();
    }
}
