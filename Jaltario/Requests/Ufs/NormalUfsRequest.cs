/*
 * Sends UFS requests through System.Net.Http with normal certificate checking, following redirects
 * and keeping cookies in the handler across requests made by one instance. It builds
 * HttpRequestMessage objects, wraps bodies as UTF-8 JSON StringContent, sends them on a shared
 * HttpClient, and hands back the response body as a stream.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Jaltario.Requests.Ufs
{
    public sealed class NormalUfsRequest : BaseUfsRequest
    {
        readonly HttpClient _httpClient;

        public NormalUfsRequest()
        {
            var handler = new HttpClientHandler
            {
                AllowAutoRedirect = true,
                UseCookies = true
            };

            // GZip and Deflate decoding is set only where the handler supports it; elsewhere
            // bodies arrive as the server sent them.
            if (handler.SupportsAutomaticDecompression)
            {
                handler.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            }

            _httpClient = new HttpClient(handler);
        }

        protected override object CreateHttpRequest(string method, Uri uri)
        {
            return new HttpRequestMessage(new System.Net.Http.HttpMethod(method), uri);
        }

        protected override object CreateRequestContent(string content)
        {
            return new StringContent(content, Encoding.UTF8, "application/json");
        }

        protected override Task SendRequestAsync(dynamic request, CancellationToken cancellationToken)
        {
            // The cast only works for the System.Net.Http message made by this class's
            // CreateHttpRequest.
            return _httpClient.SendAsync((HttpRequestMessage)request, cancellationToken);
        }

        protected override async Task<Stream> GetResponseStreamAsync(dynamic response)
        {
            HttpContent content = response?.Content;

            // A missing response or missing content gives null rather than an exception.
            return content == null ? null : await content.ReadAsStreamAsync();
        }
    }
}
