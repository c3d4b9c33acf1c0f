/*
 * Configures the Psi Erib stand with fixed service and push addresses, an EribRequest over
 * NetHttpClient and constant payment ids. Its authenticated and recommended-services URLs are
 * chosen from the host by prefix tests.
 */
using Jaltario.Requests.Erib;
using Jaltario.ServicePayment;

namespace Jaltario.Stands.Erib
{
    public class PsiEribStand : BaseEribStand
    {
        /// <summary>
        /// Fixed payment identifiers exposed through PrimaryServicePaymentIds; each
        /// PaymentElementData object is created once per instance.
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
        /// The host prefix that selects HostBlock1Destination; any other host gets
        /// HostBlock2Destination.
        /// </summary>
        private const string HostBlock1Origin = "psinode1.testonline.bank.example:9081";
        private const string HostBlock1Destination = "https://mobile.bank.example:4459";
        private const string HostBlock2Destination = "https://mobile.bank.example:4460";


        public override string CsaUrl => "https://mobile.bank.example:4457";

        public override string DepositsConfigurationsUrl => "https://test.stat.bank.example/PhizIC-res/mapicfg/deposit_windows_test.xml";

        public override string CashpointsUrl => "https://geo1.bank.example";

        public override string PartnersUrl => "https://geo1.bank.example/partners/v2";

        public override string MFMUrl => "http://pushservertest.mfm.example/push-test";

        public override string DaldaRexPushUrl => "";

        protected override void GenerateAuthenticatedUrl(string host)
        {
            // StartsWith is used rather than equality, so a host beginning with this origin and
            // followed by more text still selects the first destination.
            AuthenticatedUrl = host.StartsWith(HostBlock1Origin) ? HostBlock1Destination : HostBlock2Destination;
        }

        protected override void GenerateRecommendedServicesUrl(string host)
        {
            // The 9080 variant is the default, with the colon written as a dot; any host that does
            // not start with the 9080 address and port switches to the 9081 variant.
            var port = "10.68.5.237.9080";
            if (!host.StartsWith("10.68.5.237:9080"))
            {
                port = "10.68.5.237.9081";
            }
            // The chosen value becomes part of a file name made of the base URL, then the value,
            // then .promo_2_wp.pci.xml.
            RecommendedServicesUrl = $"{BaseRecommendedServicesUrl}{port}.promo_2_wp.pci.xml";
        }

        protected override IEribRequest Request { get; } = new EribRequest<NetHttpClient>();

        public override IPrimaryServicePaymentIds PrimaryServicePaymentIds { get; } = new PsiPrimaryServicePaymentIds();
    }
}
