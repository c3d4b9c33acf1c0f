/*
 * Shared sending helpers for UFS request managers. SendGetRequest and SendPostRequest send through
 * CurrentStand with headers from UpdateHeaders, and turn ServiceUnavailable or Unauthorized into a
 * ServiceUnavailableUfsException. SendRequest adds session handling: it gets an id from
 * _ufsAuthService and passes it to the caller's func. On Unauthorized it calls Reset and tries
 * once more.
 */
using Jaltario.Common.Extensions;
using Jaltario.Requests.Ufs;
using Jaltario.Requests.Ufs.Exceptions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jaltario.RequestManagers.Ufs
{
    public abstract partial class UfsRequestManagerBase
    {
        protected async Task<TOut> SendGetRequest<TOut>(string path, Dictionary<string, string> parameters = null, Dictionary<string, string> customHeaders = null) where TOut : class
        {
            var response = await CurrentStand.Get<TOut>(path, parameters, UpdateHeaders(customHeaders));
            // Any other error value falls through, and Result is returned as it is.
            if (response.Error == UfsResponseError.ServiceUnavailable || response.Error == UfsResponseError.Unauthorized)
            {
                throw new ServiceUnavailableUfsException().OnUI();
            }
            return response.Result;
        }

        protected async Task<TOut> SendPostRequest<TOut>(string path, object content, Dictionary<string, string> customHeaders = null) where TOut : class
        {
            var response = await CurrentStand.Post<TOut>(path, content, UpdateHeaders(customHeaders));
            if (response.Error == UfsResponseError.ServiceUnavailable || response.Error == UfsResponseError.Unauthorized)
            {
                throw new ServiceUnavailableUfsException().OnUI();
            }
            return response.Result;
        }

        protected async Task<TOut> SendRequest<TOut>(Func<string, Task<UfsResponse<TOut>>> func, bool isRepeat = true)
        {
            var sessionId = await _ufsAuthService.GetUfsSessionId();
            // An empty id, for example after a failed token request, throws without calling func.
            if (string.IsNullOrEmpty(sessionId))
            {
                throw new ServiceUnavailableUfsException().OnUI();
            }

            var response = await func(sessionId);

            if (response.Error == UfsResponseError.Unauthorized)
            {
                // Reset runs before the retry, and the retry asks GetUfsSessionId for an id again.
                _ufsAuthService.Reset();

                if (isRepeat)
                {
                    // Passing false limits this to one retry: a first Unauthorized retries, and a
                    // second one throws the exception below.
                    return await SendRequest(func, false);
                }
                throw new ServiceUnavailableUfsException().OnUI();
            }
            else if (response.Error == UfsResponseError.ServiceUnavailable)
            {
                throw new ServiceUnavailableUfsException().OnUI();
            }
            return response.Result;
        }
    }
}
