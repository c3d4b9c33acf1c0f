/*
 * Configures the production Erib stand with fixed service and push addresses and an EribRequest
 * over NetHttpClient. Its authenticated and recommended-services URLs are derived from the
 * supplied host.
 */
using Jaltario.Requests.Erib;

namespace Jaltario.Stands.Erib
{
    public class ProdEribStand : BaseEribStand
    {
        public override string CsaUrl => "https://online.bank.example:4477";

        public override string DepositsConfigurationsUrl => "https://stat.bank.example/PhizIC-res/mapicfg/deposit_windows.xml";

        public override string CashpointsUrl => "https://geo1.bank.example";

        public override string PartnersUrl => "https://geo1.bank.example/partners/v2";

        public override string MFMUrl => "https://pushserver.mfm.example/bank";

        public override string DaldaRexPushUrl => "https://pushserver-b1.telecom.example/bank";

        protected override void GenerateAuthenticatedUrl(string host)
        {
            // The main online host is redirected to the node1 address; any other host is kept as
            // it is and given port 4477.
            AuthenticatedUrl = host.StartsWith("online.bank.example") ? "https://node1.online.bank.example:4477" : $"https://{host}:4477";
        }

        protected override void GenerateRecommendedServicesUrl(string host)
        {
            // Known node names are tested in the order listed using substring checks, so the first
            // name found wins; a host containing both node0 and node1 yields node0.
            var serverHost = string.Empty;
            if (host.Contains("node0"))
            {
                serverHost = "node0";
            }
            else if (host.Contains("node1"))
            {
                serverHost = "node1";
            }
            else if (host.Contains("node2"))
            {
                serverHost = "node2";
            }
            else if (host.Contains("node3"))
            {
                serverHost = "node3";
            }
            else if (host.Contains("node4"))
            {
                serverHost = "node4";
            }
            else if (host.Contains("greenfield1"))
            {
                serverHost = "greenfield1";
            }
            else if (host.Contains("greenfield2"))
            {
                serverHost = "greenfield2";
            }
            else
            {
                // The fallback takes the first dot-separated label, so a host whose first label is
                // abc gives abc; a host with no dots is used whole.
                serverHost = host.Split('.')[0];
            }
            // For example, node2 produces the base URL followed by node2.promo_2_wp.xml.
            RecommendedServicesUrl = $"{BaseRecommendedServicesUrl}{serverHost}.promo_2_wp.xml";
        }

        protected override IEribRequest Request { get; } = new EribRequest<NetHttpClient>();
    }
}
