/*
 * Session-level calls on the current stand. ResetApp sends a logoff request and logs any exception
 * instead of rethrowing it. ThanksBonusUrlDirect fetches a URL through ThanksBonusUrl, then
 * requests that URL and returns the body as a string.
 */
using Jaltario.Common.Enums;
using Jaltario.Common.Models;
using Jaltario.Core.Enums;
using Jaltario.Core.Extensions;
using Jaltario.Core.Services;
using Jaltario.Requests.Erib;
using System;
using System.Threading.Tasks;

namespace Jaltario.RequestManagers.Erib
{
    public partial class EribRequestManager : IEribRequestManager
    {
        public async Task ResetApp()
        {
            try
            {
                await _currentStand.SendRequest<EmptyResponse>("/logoff.do");
            }
            catch (Exception ex)
            {
                Log.Error("exception on reset app", ex);
            }
        }

        public async Task<string> ThanksBonusUrlDirect()
        {
            var thanksBonusResponse = await ThanksBonusUrl();
            // Null is returned only when the status is not OK and the URL is also empty; a non-OK
            // status that still carries a URL goes on to request it.
            if(thanksBonusResponse.Status.Code != Contracts.Enums.StatusCode.OK && string.IsNullOrEmpty(thanksBonusResponse.Url))
            {
                return null;
            }
            return await _currentStand.SendRequest<string>(thanksBonusResponse.Url);
        }
    }
}
