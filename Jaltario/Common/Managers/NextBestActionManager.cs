/*
 * Builds a short list of suggested repeat operations from the user's operation history.
 * GenerateTopGroups sorts the history into recipient groups, classifies them by the payment form
 * of each group's first operation, and reports the group counts to analytics.
 * CalculateNextBestAction takes the lead operation from those groups in a fixed priority order,
 * and ClearActionsList removes empty slots, duplicate recipients and recipients paid very
 * recently. The groups live in shared fields that Clean nulls, so _historyOperations must be set
 * again before the next calculation.
 */
using Jaltario.Core.DataContracts.Interfaces;
using Jaltario.Core.Interfaces;
using Jaltario.DataContracts;
using Jaltario.Interfaces;
using Jaltario.Payments;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Jaltario.Common.Managers
{
    public partial class NextBestActionManager : INextBestActionManager, ICleanable
    {
        #region Private fields

        readonly IHistoryManager     _historyManager;
        readonly IAnalyticsManager   _analyticsManager;
        /// <summary>
        /// Captured once at construction. Every date window is measured from this day, even if the
        /// manager outlives midnight.
        /// </summary>
        readonly DateTime            _today;

        /// <summary>
        /// Source history for every calculation. It must be non-null when CalculateNextBestAction
        /// runs, or the GroupBy in GenerateTopGroups throws.
        /// </summary>
        List<HistoryOperation>          _historyOperations;
        List<HistoryOperation>          _prefferedOperations;
        List<List<HistoryOperation>>    _topTransferOperations;
        List<List<HistoryOperation>>    _monthlyTransferOperations;
        List<List<HistoryOperation>>    _weeklyTransferOperations;
        List<List<HistoryOperation>>    _topPaymentOperations;
        List<List<HistoryOperation>>    _monthlyPaymentOperations;

        #endregion

        #region Constructors

        public NextBestActionManager(IHistoryManager historyManager, IAnalyticsManager analyticsManager)
        {
            _historyManager     = historyManager;
            _today              = DateTime.Today;
            _analyticsManager   = analyticsManager;
        }

        #endregion

        #region Logic

        /// <summary>
        /// Fills up to seven slots in priority order: two top transfers, then the monthly payment,
        /// monthly transfer, weekly transfer, top payment and third top transfer. First() is safe
        /// because every group comes from GroupBy and is non-empty. A missing group yields null,
        /// which ClearActionsList drops.
        /// </summary>
        List<HistoryOperation> CalculateNextBestAction()
        {
            GenerateTopGroups();

            var nextBestActionList = new List<HistoryOperation>();
            nextBestActionList.Add(_topTransferOperations?.ElementAtOrDefault(0)?.First());
            
            // The second top transfer is offered only when its recipient received more than one
            // operation. A single past transfer does not count as a habit.
            if((_topTransferOperations?.ElementAtOrDefault(1)?.Count ?? 0) > 1)
                nextBestActionList.Add(_topTransferOperations?.ElementAtOrDefault(1)?.First());

            nextBestActionList.Add(_monthlyPaymentOperations?.ElementAtOrDefault(0)?.First());
            nextBestActionList.Add(_monthlyTransferOperations?.ElementAtOrDefault(0)?.First());
            nextBestActionList.Add(_weeklyTransferOperations?.ElementAtOrDefault(0)?.First());
            nextBestActionList.Add(_topPaymentOperations?.ElementAtOrDefault(0)?.First());
            nextBestActionList.Add(_topTransferOperations?.ElementAtOrDefault(2)?.First());

            // Passed by ref because deduplication replaces the list instance rather than editing
            // it.
            ClearActionsList(ref nextBestActionList);

            return nextBestActionList;
        }

        void GenerateTopGroups()
        {
            // The window spans two days either side of the same date last month. Today 15 March
            // gives 13–17 February. AddMonths clamps, so 31 March centres on the last day of
            // February.
            var lastMonthMinDate    = _today.AddMonths(-1).AddDays(-2).Date;
            var lastMonthMaxDate    = _today.AddMonths(-1).AddDays(2).Date;
            // Groups are ordered by operation count, then by the date of each group's first
            // operation. Form, Date and Description are read with .Value or ToLower, so a null in
            // any of them throws.
            var groups              = _historyOperations.GroupBy(x => x.To)
                                                        .Select(x => x.ToList())
                                                        .OrderByDescending(x => x.Count)
                                                        .ThenByDescending(x => x.First().Date.Value)
                                                        .ToList();

            // A group counts as a transfer when its first operation is a RurPayment whose
            // description contains the fixed lowercase keyword. Later operations in the group are
            // not checked.
            _topTransferOperations  = groups.Where(x => x.First().Form.Value == PaymentFormType.RurPayment
                                                     && x.First().Description.ToLower().Contains("сбербанк"))
                                            .ToList();

            _monthlyTransferOperations  = _topTransferOperations.Where(x => x.Any(y => y.Date.Value.Date >= lastMonthMinDate
                                                                                     && y.Date.Value.Date <= lastMonthMaxDate))
                                                                .ToList();

            // Each group is trimmed to operations made on today's weekday and empty results are
            // dropped. The groups are then re-sorted, so the weekly order can differ from the top
            // order.
            _weeklyTransferOperations   = _topTransferOperations.Select(x => x.Where(y => y.Date.Value.DayOfWeek == _today.DayOfWeek).ToList())
                                                                .Where(x => x.Any())
                                                                .OrderByDescending(x => x.Count)
                                                                .ThenByDescending(x => x.First().Date.Value)
                                                                .ToList();

            _topPaymentOperations   = groups.Where(x => x.First().Form.Value == PaymentFormType.RurPayJurSB)
                                            .ToList();

            _monthlyPaymentOperations = _topPaymentOperations.Where(x => x.Any(y => y.Date.Value.Date >= lastMonthMinDate
                                                                                 && y.Date.Value.Date <= lastMonthMaxDate))
                                                                    .ToList();

            var analyticsEvent  = _analyticsManager.WithParam("Top transfers", _topTransferOperations.Count.ToString())
                                                   .WithParam("Monthly transfers", _monthlyTransferOperations.Count.ToString())
                                                   .WithParam("Weekly transfers", _weeklyTransferOperations.Count.ToString())
                                                   .WithParam("Top payments", _topPaymentOperations.Count.ToString())
                                                   .WithParam("Monthly payments", _monthlyPaymentOperations.Count.ToString());

            // Because the list is sorted by count, the first weekly group holds the largest number
            // of same-weekday transfers.
            if (_weeklyTransferOperations.Any())
                analyticsEvent.WithParam("Weekly transfers max duration", _weeklyTransferOperations.First().Count.ToString());

            analyticsEvent.SendEvent("Next Best Action Finded Groups");
        }

        void ClearActionsList(ref List<HistoryOperation> actionsList)
        {
            var twoDaysAgoDate  = _today.AddDays(-2).Date;
            var todayTransferDestinations   = _historyOperations.Where(x => x.Form.Value == PaymentFormType.RurPayment && x.Date.Value.Date == _today)
                                                                .Select(x => x.To)
                                                                .ToList();
            var recentPaymentDestinations   = _historyOperations.Where(x => (x.Form.Value == PaymentFormType.RurPayJurSB
                                                                         && x.Date.Value.Date >= twoDaysAgoDate
                                                                         && x.Date.Value.Date <= _today))
                                                                .Select(x => x.To)
                                                                .ToList();

            actionsList.RemoveAll(x => x == null);

            // GroupBy keeps first occurrences in order, so a recipient that appears twice keeps
            // its higher-priority slot.
            actionsList = actionsList.GroupBy(x => x.To).Select(g => g.First()).ToList();

            // Drops recipients who already got a RurPayment today, or a RurPayJurSB in the last
            // three calendar days (today minus two through today).
            actionsList.RemoveAll(x => todayTransferDestinations.Contains(x.To));
            actionsList.RemoveAll(x => recentPaymentDestinations.Contains(x.To));
        }
        #endregion

        #region Clean

        /// <summary>
        /// Releases the cached lists whatever the state argument is. Calling
        /// CalculateNextBestAction afterwards without reloading _historyOperations throws.
        /// </summary>
        public void Clean(CleaningState state)
        {
            _historyOperations          = null;
            _prefferedOperations        = null;
            _topTransferOperations      = null;
            _monthlyPaymentOperations   = null;
            _topPaymentOperations       = null;
            _monthlyTransferOperations  = null;
            _weeklyTransferOperations   = null;
        }

        #endregion
    }
}
