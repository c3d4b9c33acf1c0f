/*
 * Builds up to four suggested operations from history loaded with the next-best-action flag and
 * the Elvizo filter, and returns the cached suggestions until an update is forced. Copyable
 * operations are stored newest first in a field before CalculateNextBestAction is called, and its
 * result is cut to four. Each recalculation sends one analytics event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jaltario.Common.Utils;
using Jaltario.Core.Interfaces;
using Jaltario.Core.Utils;
using Jaltario.Payments;

namespace Jaltario.Common.Managers
{
    public partial class NextBestActionManager : INextBestActionManager, ICleanable
    {
        public async Task<List<HistoryOperation>> GetPrefferedOperationsAsync(bool isMustUpdate)
        {
            if (_prefferedOperations != null && !isMustUpdate)
            {
                return _prefferedOperations;
            }

            var list = await _historyManager.GetHistoryAsync(isMustUpdate, true, FilterType.Elvizo);

            _historyOperations = list.Where(x => x.Copyable.Value)
                .OrderByDescending(x => x.Date.Value)
                .ToList();

            _prefferedOperations = CalculateNextBestAction().Take(4).ToList();

            // The analytics event carries the number of RurPayment and RurPayJurSB suggestions and
            // the total number of suggestions.
            var p2pGroup = _prefferedOperations.Count(x => x.Form.Value == PaymentFormType.RurPayment);
            var spGroup = _prefferedOperations.Count(x => x.Form.Value == PaymentFormType.RurPayJurSB);

            _analyticsManager.WithParam("Groups", $"P2P={p2pGroup}, SP={spGroup}")
                .WithParam("Count", _prefferedOperations.Count.ToString())
                .SendEvent("Next Best Action Different actions");

            return _prefferedOperations;
        }
    }
}
