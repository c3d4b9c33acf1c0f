using System;

namespace Jaltario.Requests.Erib
{
    /// <summary>
    /// Raised by an IHttpClient when the request was cancelled before a response came.
    /// </summary>
    public class HttpRequestCanceledException : Exception
    {
        public HttpRequestCanceledException() : base(nameof(HttpRequestCanceledException))
        {
        }

        public HttpRequestCanceledException(Exception innerException) : base(nameof(HttpRequestCanceledException), innerException)
        {
        }
    }
}
