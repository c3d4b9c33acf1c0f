/*
 * Configures the Msv Erib stand with fixed service addresses, an EribRequest over
 * IgnorableSslWebHttpClient and the unchanged base recommended-services URL.
 */
using Jaltario.Requests.Erib;

namespace Jaltario.Stands.Erib
{
    public class MsvEribStand : BaseEribStand
    {
        public override string CsaUrl => "https://10.21.152.7:4557";

        public override string DepositsConfigurationsUrl => "https://test.stat.bank.example/PhizIC-res/mapicfg/deposit_windows_test.xml";

        public override string CashpointsUrl => "https://geo1.bank.example";

        public override string PartnersUrl => "https://geo1.bank.example/partners/v2";

        public override string MFMUrl => "";

        public override string DaldaRexPushUrl => "";

        protected override void GenerateAuthenticatedUrl(string host)
        {
            // This is a prefix test: any host beginning with msv-node1, msv-node10 included, gets
            // the first node address, and every other host gets the second.
            AuthenticatedUrl = host.StartsWith("msv-node1") ? "https://10.21.152.7:4559" : "https://10.21.152.7:4561";
        }

        protected override void GenerateRecommendedServicesUrl(string host)
        {
            RecommendedServicesUrl = BaseRecommendedServicesUrl;
        }

        protected override IEribRequest Request { get; } = new EribRequest<IgnorableSslWebHttpClient>();
    }
}
