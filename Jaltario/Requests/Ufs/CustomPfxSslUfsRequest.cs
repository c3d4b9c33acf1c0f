/*
 * Sends UFS requests through a Windows.Web.Http client that presents a client certificate during
 * TLS. The constructor starts an asynchronous setup that imports a packaged .p12 certificate into
 * the user store, finds a certificate by friendly name and builds the HttpClient around it.
 * SendRequest waits for that setup before passing on to the base implementation. The other
 * overrides supply the request message, UTF-8 JSON content, the send call and a readable response
 * stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Windows.ApplicationModel;
using Windows.Security.Cryptography;
using Windows.Security.Cryptography.Certificates;
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.Web.Http;
using Windows.Web.Http.Filters;
using Windows.Web.Http.Headers;
using Jaltario.RequestManagers.Ufs;

namespace Jaltario.Requests.Ufs
{
    public class CustomPfxSslUfsRequest : BaseUfsRequest
    {
        private HttpClient _httpClient;
        private readonly Task _initTask;

        public CustomPfxSslUfsRequest(string friendlyName)
        {
            // Setup starts here without being awaited, because a constructor cannot await. The
            // task is kept so that SendRequest can wait for it.
            _initTask = InitClient(friendlyName);
        }

        protected override object CreateHttpRequest(string method, Uri uri)
        {
            var request = new HttpRequestMessage(new HttpMethod(method), uri);
            return request;
        }

        protected override object CreateRequestContent(string content)
        {
            return new HttpStringContent(content, UnicodeEncoding.Utf8, "application/json");
        }

        protected override Task SendRequestAsync(dynamic request, CancellationToken cancellationToken)
        {
            // The cast needs the HttpRequestMessage built by CreateHttpRequest. AsTask is what
            // links the WinRT operation to the cancellation token.
            var task = _httpClient.SendRequestAsync((HttpRequestMessage)request).AsTask(cancellationToken);
            return task;
        }

        protected override async Task<Stream> GetResponseStreamAsync(dynamic response)
        {
            var responseContent = response?.Content;
            // A null response, or a response with no content, gives a null stream instead of
            // throwing.
            if (responseContent == null) return null;

            var stream = await ((IHttpContent)responseContent).ReadAsInputStreamAsync();
            return stream?.AsStreamForRead();
        }

        protected override async Task<UfsResponse<TOut>> SendRequest<TOut>(string url, string method, Dictionary<string, string> customHeaders, string content)
        {
            // The await happens only while setup is still running. A task that has already
            // completed is not awaited again.
            if (!_initTask.IsCompleted && !_initTask.IsCanceled && !_initTask.IsFaulted)
                await _initTask.ConfigureAwait(false);

            var result = await base.SendRequest<TOut>(url, method, customHeaders, content);
            return result;
        }

        private async Task AddP12Certificate(string certificateName, string password)
        {
            try
            {
                var certificateFileName = $@"Resources\Certificates\{certificateName}.p12";

                var certificateFile = await Package.Current.InstalledLocation.GetFileAsync(certificateFileName);
                var certificateBuffer = await FileIO.ReadBufferAsync(certificateFile);
                // ImportPfxDataAsync takes the PFX as a Base64 string, so the raw file buffer is
                // encoded first.
                var certificateData = CryptographicBuffer.EncodeToBase64String(certificateBuffer);

                // The key is imported as non-exportable with no consent prompt. The certificate
                // name is used as its friendly name.
                await CertificateEnrollmentManager.UserCertificateEnrollmentManager.ImportPfxDataAsync(
                    certificateData,
                    password,
                    ExportOption.NotExportable,
                    KeyProtectionLevel.NoConsent,
                    InstallOptions.None,
                    certificateName);
            }
            catch { }
        }

        private async Task InitClient(string friendlyName)
        {
            await AddP12Certificate("erib_efs", "<certificate-password>");

            var certificateQuery = new CertificateQuery();
            certificateQuery.FriendlyName = friendlyName;
            var certificates =
                await
                    CertificateStores.FindAllAsync(
                        certificateQuery);
            // Single throws unless exactly one certificate matches the friendly name, which faults
            // the setup task.
            var certificate = certificates.Single();

            var filter = new HttpBaseProtocolFilter();
            // The filter presents this certificate in the TLS handshake for every request the
            // client sends.
            filter.ClientCertificate = certificate;

            _httpClient = new HttpClient(filter);
        }
    }
}
