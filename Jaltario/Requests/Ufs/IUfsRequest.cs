/*
 * Sends GET requests with a dictionary of parameters, or POST requests with an object body, to UFS
 * paths, and wraps the typed result in UfsResponse. TOut must be a reference type.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Jaltario.RequestManagers.Ufs;

namespace Jaltario.Requests.Ufs
{
    public interface IUfsRequest
    {
        Task<UfsResponse<TOut>> Get<TOut>(string path, Dictionary<string, string> parameters = null, Dictionary<string, string> customHeaders = null) where TOut : class;

        Task<UfsResponse<TOut>> Post<TOut>(string path, object content = null, Dictionary<string, string> customHeaders = null) where TOut : class;

        /// <summary>
        /// Cancel is not tied to a single request.
        /// </summary>
        void Cancel();
    }
}
