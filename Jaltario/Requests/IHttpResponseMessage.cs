/*
 * Wraps an HTTP response: its status code, whether it has content, its media type, a text for
 * logging, and a stream of the body read asynchronously. It is disposable.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Net;

namespace Jaltario.Requests
{
    public interface IHttpResponseMessage : IDisposable
    {
        HttpStatusCode StatusCode { get; }
        bool HaveContent { get; }
        string MediaType { get; }
        string LogString { get; }

        Task<Stream> GetContentStreamAsync();
    }
}
