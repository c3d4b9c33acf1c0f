/*
 * Creates a UFS session in two steps. It gets a token from the Erib manager, sets the host
 * returned with that token, and posts the token to the stand's SessionUrl.
 */
using Jaltario.Common.Models;
using System;
using System.Threading.Tasks;
using Jaltario.RequestManagers.Erib;
using Jaltario.Common.Extensions;
using Jaltario.Core.Services;
using Jaltario.Core.Enums;
using Jaltario.Requests.Ufs;

namespace Jaltario.RequestManagers.Ufs
{
    public partial class UfsRequestManager : IUfsRequestManager
    {
        public async Task<UfsContainer<SessionCreate>> GetUfsSession()
        {
            var response = await _eribRequestManager.GetUFSToken();
            // A non-OK token status returns null, and GetUfsSessionId then stores and returns a
            // null session id.
            if (response.Status.Code != Contracts.Enums.StatusCode.OK)
            {
                return null;
            }

            SetHost(response.Host);

            var res = await _currentStand.Post<UfsContainer<SessionCreate>>(_currentStand.SessionUrl, new { Token = response.Token });
            var result = res.Result;

            return result;

        }
    }
}
