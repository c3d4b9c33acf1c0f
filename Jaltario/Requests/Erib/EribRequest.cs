/*
 * Builds, logs and sends server requests and turns HTTP replies into typed responses.
 * SendRequestAsync form-encodes the post data, picks GET or POST and logs the call with values
 * masked, then hands off to a SendRequest overload. The HttpRequestMessage overload sends the
 * message and maps bad replies to error responses. It parses the body as text or bytes by media
 * type and disposes the request and response either way.
 */
using Jaltario.Core.Constants;
using Jaltario.Core.Encodings;
using Jaltario.Core.Extensions;
using Jaltario.Core.Services;
using Jaltario.MessageManagement.Abstract.Interfaces;
using Jaltario.Requests.Erib.Exceptions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace Jaltario.Requests.Erib
{
    using Jaltario.Common.Extensions;

    public partial class EribRequest<THttpClient> : IEribRequest, IDisposable where THttpClient : IHttpClient, new()
    {
        public async Task<T> SendRequestAsync<T>(string path, Dictionary<string, string> postData = null, Dictionary<string, string> httpHeaders = null)
        {
            postData = postData ?? new Dictionary<string, string>();
            httpHeaders = httpHeaders ?? new Dictionary<string, string>();

            // Only values are URL-encoded, in CP1251, while keys go in as given; for entries op
            // and id this gives op=<encoded value>&id=<encoded value>.
            var postDataString = string.Join("&", postData.Select(v => $"{v.Key}={CP1251Encoding.GetUrlEncodedString(v.Value)}"));
            // Any entry yields at least key=, so POST is used exactly when the post data has
            // entries.
            var requestMethod = string.IsNullOrEmpty(postDataString)
                ? HttpMethod.Get
                : HttpMethod.Post;

            var requestString = $"{path} {requestMethod.ToString().ToUpper()}";

            if (postData.Any())
            {
                // Only keys are logged; for path /p with key op the log reads /p POST followed by
                // a line op=***.
                requestString += $"\n{string.Join("\n", postData.Select(v => $"{v.Key}=***"))}";
            }

            Log.Debug(requestString);
            return await SendRequest<T>(path, postDataString, requestMethod, httpHeaders);
        }
        
        private async Task<TResponse> SendRequest<TResponse>(HttpRequestMessage request)
        {
            IHttpResponseMessage response = null;
            Stream responseStream = null;

            try
            {
                response = await _httpClient.SendAsync(request, _cancellationTokenSource.Token);

                // No content, or any status other than OK, yields an error response instead of an
                // exception.
                if (response?.HaveContent != true || response.StatusCode != HttpRequestStatusCodes.OK)
                {
                    return CreateErrorResponse<TResponse>(HttpRequestStatusCodes.HttpStatusInvalid);
                }

                responseStream = await response.GetContentStreamAsync();

                if (responseStream == null)
                {
                    return CreateErrorResponse<TResponse>(HttpRequestStatusCodes.HttpStatusInvalid);
                }

                if ((response.MediaType ?? String.Empty).Contains("text"))
                {
                    return ContentTextToResponse<TResponse>(responseStream);
                }
                else
                {
                    return ContentBytesToResponse<TResponse>(responseStream);
                }
            }
            catch (HttpEmptyResponseException ex)
            {
                Log.Debug("Request exception", ex);
                return CreateErrorResponse<TResponse>(HttpRequestStatusCodes.HttpStatusInvalid);
            }
            catch (HttpRequestCanceledException ex)
            {
                Log.Debug("Request exception", ex);
                // Cancellation is the one failure rethrown, as a different exception type, rather
                // than mapped to an error response.
                throw new RequestCanceledException().OnUI();
            }
            finally
            {
                responseStream?.Dispose();
                response?.Dispose();
                request.Dispose();
            }
        }
    }
}
