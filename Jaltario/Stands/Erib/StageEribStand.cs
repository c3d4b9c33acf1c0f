/*
 * Configures the Stage Erib stand with fixed service and push addresses, an EribRequest over
 * NetHttpClient, constant payment ids, and URLs chosen from the supplied host.
 * GenerateAuthenticatedUrl delegates to SetNode1 or SetNode2, and each of these writes one of the
 * two destination constants into AuthenticatedUrl.
 */
using Jaltario.Requests.Erib;
using Jaltario.ServicePayment;

namespace Jaltario.Stands.Erib
{
    public class StageEribStand : BaseEribStand
    {
        /// <summary>
        /// Constant payment identifiers returned through PrimaryServicePaymentIds; both
        /// PaymentElementData objects are created once per instance.
        /// </summary>
        private class StagePrimaryServicePaymentIds : IPrimaryServicePaymentIds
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

        private const string HostBlock1Destination = "https://mobile.bank.example:7771";
        private const string HostBlock2Destination = "https://mobile.bank.example:7772";

        public override string CsaUrl => "https://mobile.bank.example:7770";

        public override string DepositsConfigurationsUrl => "https://drive.google.com/uc?id=1NLJRklz5pfejtVQVMktW6T0lmVIMV8a7";

        public override string CashpointsUrl => "https://geo1.bank.example";

        public override string PartnersUrl => "https://geo1.bank.example/partners/v2";

        public override string MFMUrl => "http://pushservertest.mfm.example/push-test";

        public override string DaldaRexPushUrl => "";

        protected override void GenerateAuthenticatedUrl(string host)
        {
            // Node 2 is chosen only when the host starts with the mobile host and contains 7772
            // but not 7771. Because 7771 is checked first, a host containing both goes to node 1,
            // and every other host, including ones with other prefixes, also falls through to node
            // 1.
            if (host.StartsWith("mobile.bank.example"))
            {
                if (host.Contains("7771"))
                {
                    SetNode1();
                    return;
                }
                if (host.Contains("7772"))
                {
                    SetNode2();
                    return;
                }
            }
            SetNode1();
        }

        private void SetNode1()
        {
            AuthenticatedUrl = HostBlock1Destination;
        }

        private void SetNode2()
        {
            AuthenticatedUrl = HostBlock2Destination;
        }

        protected override void GenerateRecommendedServicesUrl(string host)
        {
            // The 9080 variant is the default; a host that does not start with the 9080 address
            // switches the value to the 9081 one, which then forms the file name as base URL,
            // value and .promo_2_wp.pci.xml.
            var port = "10.68.5.237.9080";            
            if (!host.StartsWith("10.68.5.237:9080"))
            {
                port = "10.68.5.237.9081";
            }
            RecommendedServicesUrl = $"{BaseRecommendedServicesUrl}{port}.promo_2_wp.pci.xml";
        }

        protected override IEribRequest Request { get; } = new EribRequest<NetHttpClient>();

        public override IPrimaryServicePaymentIds PrimaryServicePaymentIds { get; } = new StagePrimaryServicePaymentIds();
    }
}
