/*
 * Creates requests that carry the URI and parameters as given, plus two fixed headers fixed at
 * construction.
 */
using System.Collections.Generic;
using melbeTro.Core.Interfaces;

namespace melbeTro.Core.DefaultImplementations
{
    /// <summary>
    /// Builds requests carrying the client's User-Agent and Content-Type headers.
    /// </summary>
    public class HttpRequestBuilder : IHttpRequestBuilder
    {
        private readonly string _userAgent;
        private readonly string _contentType;

        public HttpRequestBuilder(string userAgent, string contentType)
        {
            _userAgent = userAgent;
            _contentType = contentType;
        }

        public IHttpRequest BuildRequest(string uri, Dictionary<string, string> parameters)
        {
            // Each request gets a new header dictionary, so requests never share headers.
            // HttpRequestSender later moves Content-Type onto the body.
            var headers = new Dictionary<string, string>
            {
                {"User-Agent", _userAgent},
                {"Content-Type", _contentType}
            };

            return new HttpRequest(uri, headers, parameters);
        }
    }
}
