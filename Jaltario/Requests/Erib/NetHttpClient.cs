/*
 * Adapts HttpClient to the program's IHttpClient interface. One client, with its cookie store, is
 * kept for the life of the object, follows redirects and decompresses gzip and deflate replies.
 * Before each send the request URI is rewritten by StandHost.Apply. Failures come back as the
 * program's own exceptions: a cancel of the caller's token becomes HttpRequestCanceledException,
 * and every other failure becomes HttpEmptyResponseException.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Jaltario.Stands;

namespace Jaltario.Requests.Erib
{
    /// <summary>
    /// IHttpClient over System.Net.Http with cookies, redirects and decompression, used by the
    /// stands whose certificates need no special handling.
    /// </summary>
    public class NetHttpClient : IHttpClient
    {
        private readonly HttpClient _client;

        public NetHttpClient()
        {
            var handler = new HttpClientHandler
            {
                AllowAutoRedirect = true,
                UseCookies = true,
                AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
            };
            // The handler belongs to this client, so cookies set by one reply are sent with every
            // later request made through this instance.
            _client = new HttpClient(handler);
        }

        public void Dispose()
        {
            _client.Dispose();
        }

        public async Task<IHttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken token)
        {
            // A token that is already cancelled fails at once, before the URI is rewritten or
            // anything is sent.
            if (token.IsCancellationRequested) throw new HttpRequestCanceledException();
            request.RequestUri = StandHost.Apply(request.RequestUri);

            try
            {
                var response = await _client.SendAsync(request, token);
                return new NetHttpResponseMessage(response);
            }
            catch (OperationCanceledException exception) when (token.IsCancellationRequested)
            {
                throw new HttpRequestCanceledException(exception);
            }
            catch (Exception exception)
            {
                throw new HttpEmptyResponseException(exception);
            }
        }
    }

    public class NetHttpResponseMessage : IHttpResponseMessage
    {
        private readonly HttpResponseMessage _response;

        public NetHttpResponseMessage(HttpResponseMessage response)
        {
            if (response == null) throw new ArgumentNullException(nameof(response));

            _response = response;
        }

        public void Dispose()
        {
            _response.Dispose();
        }

        public HttpStatusCode StatusCode => _response.StatusCode;

        public bool HaveContent => _response.Content != null;

        public string MediaType => _response.Content?.Headers?.ContentType?.MediaType;

        public string LogString
        {
            get
            {
                // Each header becomes one "Name: value1 value2" line, and the list is headed by
                // the request URL and " RESPONSE".
                var headers = _response.Headers?.Select(h => $"{h.Key}: {string.Join(" ", h.Value)}");
                if (headers == null) return string.Empty;
                return $"{_response.RequestMessage?.RequestUri?.AbsoluteUri} RESPONSE\n{string.Join("\n", headers)}";
            }
        }

        public async Task<Stream> GetContentStreamAsync()
        {
            // With no content the result is null rather than an empty stream, so callers must
            // check for null.
            if (_response.Content == null) return null;
            return await _response.Content.ReadAsStreamAsync();
        }
    }
}
