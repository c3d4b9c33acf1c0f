/*
 * Supplies WebHttpClient with a filter that also accepts expired, untrusted or wrongly named
 * server certificates, besides enabling decompression and redirects.
 */
using System.Threading.Tasks;
using Windows.Security.Cryptography.Certificates;
using Windows.Web.Http.Filters;



namespace Jaltario.Requests.Erib {
    public class IgnorableSslWebHttpClient : WebHttpClient {
        protected override Task<HttpBaseProtocolFilter> CreateFilter() {
            var filter = new HttpBaseProtocolFilter {
                AutomaticDecompression = true,
                AllowAutoRedirect = true,
            };

            filter.IgnorableServerCertificateErrors.Add(ChainValidationResult.Expired);
            filter.IgnorableServerCertificateErrors.Add(ChainValidationResult.Untrusted);
            filter.IgnorableServerCertificateErrors.Add(ChainValidationResult.InvalidName);

            // Wrapping the ready filter in a task only meets the base method's asynchronous
            // signature.
            return Task.Run(() => filter);
        }
    }
}
