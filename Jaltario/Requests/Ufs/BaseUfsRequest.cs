/*
 * Sends GET and POST calls to UFS through an HTTP stack that a subclass supplies. The stack's
 * objects are handled through dynamic and reflection, so both System.Net.Http and Windows.Web.Http
 * types can be used. Get and Post build the query string or JSON body. SendRequest then applies
 * StandHost, adds headers, sends with the shared token, turns status codes into UfsResponseError
 * values and decodes the body according to TOut. Cancel aborts every request in flight and leaves
 * later ones unaffected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Jaltario.RequestManagers.Ufs;
using Jaltario.Stands;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;

namespace Jaltario.Requests.Ufs
{
    /// <summary>
    /// JSON request to the UFS API. Subclasses supply the HTTP stack (request, content, send and
    /// response stream); this class builds the URL, headers and body, reads the reply and maps
    /// failures to UfsResponseError. Nothing is thrown to the caller except cancellation of the
    /// caller's own work.
    /// </summary>
    public abstract class BaseUfsRequest : IUfsRequest
    {
        /// <summary>
        /// One source is shared by every request in flight. Each request reads the token when it
        /// sends, so a request started after Cancel gets the new source.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

        protected abstract object CreateHttpRequest(string method, Uri uri);

        protected abstract object CreateRequestContent(string content);

        /// <summary>
        /// Returns the task of the send; its Result is the response object.
        /// </summary>
        protected abstract Task SendRequestAsync(dynamic request, CancellationToken cancellationToken);

        protected abstract Task<Stream> GetResponseStreamAsync(dynamic response);

        public Task<UfsResponse<TOut>> Get<TOut>(string path, Dictionary<string, string> parameters = null, Dictionary<string, string> customHeaders = null)
            where TOut : class
        {
            var url = path;
            if (parameters != null && parameters.Count > 0)
            {
                // Keys and values are escaped and a null value becomes empty, so {"q": "a b", "n":
                // null} gives "q=a%20b&n=".
                var query = string.Join("&", parameters.Select(p => $"{Uri.EscapeDataString(p.Key)}={Uri.EscapeDataString(p.Value ?? string.Empty)}"));
                // If the path already carries a query, the parameters are joined with "&" instead
                // of starting a new one with "?".
                url += (url.Contains("?") ? "&" : "?") + query;
            }

            return SendRequest<TOut>(url, "GET", customHeaders, null);
        }

        public Task<UfsResponse<TOut>> Post<TOut>(string path, object content = null, Dictionary<string, string> customHeaders = null)
            where TOut : class
        {
            // With no content the body stays null, and SendRequest then sends the POST without
            // setting any content.
            var json = content == null ? null : JsonConvert.SerializeObject(content);
            return SendRequest<TOut>(path, "POST", customHeaders, json);
        }

        public void Cancel()
        {
            // Exchange swaps the source in one step, so requests started afterwards get a fresh
            // token. Only the old one is cancelled, and its requests end as ServiceNotRespond.
            var source = Interlocked.Exchange(ref _cancellationTokenSource, new CancellationTokenSource());
            source.Cancel();
        }

        protected virtual async Task<UfsResponse<TOut>> SendRequest<TOut>(string url, string method, Dictionary<string, string> customHeaders, string content)
            where TOut : class
        {
            Uri uri;
            // Relative paths are accepted here and passed on to StandHost.Apply together with
            // absolute ones.
            if (!Uri.TryCreate(url, UriKind.RelativeOrAbsolute, out uri))
            {
                return new UfsResponse<TOut> { Error = UfsResponseError.Unexpected };
            }

            try
            {
                var request = CreateHttpRequest(method, StandHost.Apply(uri));
                if (customHeaders != null)
                {
                    foreach (var header in customHeaders)
                    {
                        AddHeader(request, header.Key, header.Value);
                    }
                }
                if (content != null)
                {
                    ((dynamic)request).Content = (dynamic)CreateRequestContent(content);
                }

                var sending = SendRequestAsync(request, _cancellationTokenSource.Token);
                await sending;
                // If the returned task has no Result property, as with a non-generic Task,
                // response is null and the call reports ServiceNotRespond.
                var response = sending.GetType().GetProperty("Result")?.GetValue(sending);
                if (response == null)
                {
                    return new UfsResponse<TOut> { Error = UfsResponseError.ServiceNotRespond };
                }

                // The cast goes through dynamic, so it works for either stack's status enum.
                var statusCode = (int)((dynamic)response).StatusCode;
                // The specific codes are checked before the general range. For example, 403 gives
                // Unauthorized, 503 gives ServiceUnavailable, and 404 or 500 gives Unexpected.
                if (statusCode == 401 || statusCode == 403)
                {
                    return new UfsResponse<TOut> { Error = UfsResponseError.Unauthorized };
                }
                if (statusCode == 502 || statusCode == 503 || statusCode == 504)
                {
                    return new UfsResponse<TOut> { Error = UfsResponseError.ServiceUnavailable };
                }
                if (statusCode < 200 || statusCode >= 300)
                {
                    return new UfsResponse<TOut> { Error = UfsResponseError.Unexpected };
                }

                using (var stream = await GetResponseStreamAsync(response))
                {
                    // A null stream yields a null Result with no Error set.
                    return new UfsResponse<TOut> { Result = await ReadResult<TOut>(stream) };
                }
            }
            catch (JsonException)
            {
                return new UfsResponse<TOut> { Error = UfsResponseError.InvalidFormat };
            }
            catch (OperationCanceledException)
            {
                return new UfsResponse<TOut> { Error = UfsResponseError.ServiceNotRespond };
            }
            catch (HttpRequestException)
            {
                // No connection to the server: the request managers raise ServiceUnavailableUfsException.
                return new UfsResponse<TOut> { Error = UfsResponseError.ServiceUnavailable };
            }
            catch (Exception)
            {
                // Also catches RuntimeBinderException from the dynamic calls, for example when the
                // stack's objects lack the expected members.
                return new UfsResponse<TOut> { Error = UfsResponseError.Unexpected };
            }
        }

        private static void AddHeader(object request, string name, string value)
        {
            // The header collection's type is only known at run time, so the System.Net.Http
            // method is tried first. If it does not bind, the Windows.Web.Http method is used.
            dynamic headers = ((dynamic)request).Headers;
            try
            {
                // System.Net.Http request headers
                headers.TryAddWithoutValidation(name, value);
            }
            catch (RuntimeBinderException)
            {
                // Windows.Web.Http request headers
                headers.TryAppendWithoutValidation(name, value);
            }
        }

        /// <summary>
        /// Reads the whole stream into memory first. A byte[] target gets the raw bytes, a string
        /// target gets UTF-8 text, and any other type is parsed from JSON, with empty or whitespace
        /// text giving null.
        /// </summary>
        private static async Task<TOut> ReadResult<TOut>(Stream stream) where TOut : class
        {
            if (stream == null)
            {
                return null;
            }

            using (var memory = new MemoryStream())
            {
                await stream.CopyToAsync(memory);
                var bytes = memory.ToArray();
                if (typeof(TOut) == typeof(byte[]))
                {
                    return (TOut)(object)bytes;
                }

                var text = System.Text.Encoding.UTF8.GetString(bytes);
                if (typeof(TOut) == typeof(string))
                {
                    return (TOut)(object)text;
                }

                return string.IsNullOrWhiteSpace(text) ? null : JsonConvert.DeserializeObject<TOut>(text);
            }
        }
    }
}
