/*
 * Hands out the UFS session id. It keeps the id in _sessionId and asks _ufsRequestManager for a
 * new session only when none is held. Every call also restarts the periodic session timer.
 */
using Jaltario.Common.Interfaces;
using Jaltario.Common.Models;
using Jaltario.Core.Interfaces;
using Jaltario.Core.Services;
using System;
using System.Threading.Tasks;

namespace Jaltario.RequestManagers.Ufs
{
    public partial class UfsAuthService : IUfsAuthService, ICleanable
    {
        public async Task<string> GetUfsSessionId()
        {
            // Removing the timer before adding it keeps a single OnTimer registration, and the
            // period restarts from this call.
            _sessionTimer.RemoveTimer(OnTimer);
            _sessionTimer.AddPeriodicTimer(TimerDelay, OnTimer);

            if (string.IsNullOrEmpty(_sessionId))
            {
                var createResponse = await _ufsRequestManager.GetUfsSession();
                // If creation fails, _sessionId stays null, so the next call tries again.
                _sessionId = createResponse?.Body?.SessionId;
            }
            return _sessionId;
        }

    }
}
