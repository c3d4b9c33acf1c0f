/*
 * Supplies a fixed offline Erib stand. It leaves its service addresses blank, sends traffic
 * through a DemoEribRequest and uses a constant authenticated URL whatever the host. Its
 * recommended-services URL is empty, and PrepareUrl keeps absolute http or https paths but roots
 * every other path under /mobile9.
 */
using Jaltario.Requests.Erib;
using Jaltario.Requests.Erib.Demo;

namespace Jaltario.Stands.Erib
{
    public class DemoEribStand : BaseEribStand
    {
        public override string CsaUrl => "";

        public override string DepositsConfigurationsUrl => "https://test.stat.bank.example/PhizIC-res/mapicfg/deposit_windows_test.xml";
        
        public override string CashpointsUrl => "";

        public override string PartnersUrl => "";

        public override string MFMUrl => "";

        public override string DaldaRexPushUrl => "";

        protected override IEribRequest Request { get; } = new DemoEribRequest();

        protected override void GenerateAuthenticatedUrl(string host)
        {
            AuthenticatedUrl = "http://demo";
        }

        protected override void GenerateRecommendedServicesUrl(string host)
        {
            RecommendedServicesUrl = string.Empty;
        }

        /// <summary>
        /// Example: "payments/list" first gains a slash to become "/payments/list" and is returned
        /// as "/mobile9/payments/list"; a path that already starts with / skips the first step. A
        /// null path throws at StartsWith.
        /// </summary>
        protected override string PrepareUrl(string path)
        {
            if (path.StartsWith("http://") || path.StartsWith("https://"))
            {
                return path;
            }
            if (!path.StartsWith("/"))
            {
                path = string.Format("/{0}", path);
            }
            return string.Format("/mobile9{0}", path);
        }
    }
}
