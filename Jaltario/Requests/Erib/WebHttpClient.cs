/*
 * Adapts a System.Net.Http request to the Windows.Web.Http stack: SendAsync converts the request,
 * gets one shared HttpClient over a filter from the overridable CreateFilter, sends the request
 * and wraps the reply as WebHttpResponseMessage. Failures are mapped so callers see
 * HttpRequestCanceledException for cancellation and HttpEmptyResponseException for everything
 * else. The client and filter are created on first use and reused after that; Dispose releases
 * only the client.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Jaltario.Core;
using Jaltario.Requests;
using Windows.Web.Http;
using Windows.Web.Http.Filters;


namespace Jaltario.Requests.Erib {
    public class WebHttpClient : IHttpClient {
        private HttpClient _client;
        private HttpBaseProtocolFilter _filter;


        public void Dispose() {
            _client?.Dispose();
        }


        public async Task<IHttpResponseMessage> SendAsync(System.Net.Http.HttpRequestMessage request, CancellationToken token) {
            var webRequest = await CreateWebRequest(request);
            // Cancellation is checked before and after each awaited setup step, because only the
            // send itself receives the token.
            if (token.IsCancellationRequested) throw new HttpRequestCanceledException();
            if (webRequest == null) return null;

            HttpResponseMessage webResponse = null;

            try {
                var client = await GetClient();

                if (token.IsCancellationRequested) throw new HttpRequestCanceledException();
                // AsTask(token) ties the WinRT operation to the token, so cancelling it surfaces
                // as an OperationCanceledException, which the second catch handles.
                webResponse = await client.SendRequestAsync(webRequest).AsTask(token);
                return new WebHttpResponseMessage(webResponse);
            } catch (WebException webException) {
                webResponse?.Dispose();

                // basically it tries to catch WebExceptionStatus "RequestCanceled"
                var ex = webException.InnerExceptions().LastOrDefault() as WebException;
                if (ex?.Status == WebExceptionStatus.RequestCanceled) throw new HttpRequestCanceledException(webException);
                throw new HttpEmptyResponseException(webException);
            } catch (Exception exception) {
                webResponse?.Dispose();
                // Cancellations thrown above are rethrown unchanged; any other
                // OperationCanceledException, such as one from AsTask, becomes
                // HttpRequestCanceledException without keeping the inner exception.
                if (exception is HttpRequestCanceledException) throw;
                if (exception is OperationCanceledException) throw new HttpRequestCanceledException();
                throw new HttpEmptyResponseException(exception);
            }
        }


        private async Task<HttpClient> GetClient() {
            return _client ?? (_client = new HttpClient(await GetFilter()));
        }

        private async Task<HttpBaseProtocolFilter> GetFilter() {
            return _filter ?? (_filter = await CreateFilter());
        }


        protected virtual Task<HttpBaseProtocolFilter> CreateFilter() {
            return Task.Run(() => new HttpBaseProtocolFilter {
                AutomaticDecompression = true,
                AllowAutoRedirect = true,
            });
        }

        private static async Task<HttpRequestMessage> CreateWebRequest(System.Net.Http.HttpRequestMessage request) {
            var webRequest = new HttpRequestMessage {
                RequestUri = Jaltario.Stands.StandHost.Apply(request.RequestUri),
                Method = request.Method == System.Net.Http.HttpMethod.Get ? HttpMethod.Get : HttpMethod.Post,
            };

            // Multiple values of one header are joined with spaces into a single header value.
            request.Headers.Apply(h => webRequest.Headers.Add(h.Key, String.Join(" ", h.Value)));
            await webRequest.SetContent(request.Content);
            return webRequest;
        }
    }
}
