/*
 * Sends a request to a path and returns the result as T. One overload takes optional form data and
 * headers, the other attaches a single file under a named property. Cancel is a separate call.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jaltario.Requests.Erib
{
    public interface IEribRequest
    {
        Task<T> SendRequest<T>(string path, Dictionary<string, string> postData = null, Dictionary<string, string> httpHeaders = null);

        /// <summary>
        /// This overload has no default arguments, so a call with only a path always binds to the
        /// first overload.
        /// </summary>
        Task<T> SendRequest<T>(string path, Dictionary<string, string> postData, string filePropertyName, byte[] fileData);

        void Cancel();
    }
}
