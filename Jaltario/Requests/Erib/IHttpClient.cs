using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Jaltario.Requests.Erib
{
    /// <summary>
    /// Sends one HTTP request for EribRequest. A cancelled request throws
    /// HttpRequestCanceledException; a request that got no response throws
    /// HttpEmptyResponseException.
    /// </summary>
    public interface IHttpClient : IDisposable
    {
        Task<IHttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken token);
    }
}
