/*
 * Turns a URI and parameters into an IHttpRequest; HttpRequestBuilder adds fixed headers.
 */
using System.Collections.Generic;

namespace melbeTro.Core.Interfaces
{
    public interface IHttpRequestBuilder
    {
        IHttpRequest BuildRequest(string uri, Dictionary<string, string> parameters);
    }
}
