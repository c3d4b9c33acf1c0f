/*
 * Extends IGeneralGroup with what IGeneralGroupsStatisticsManager works on. It adds an
 * IsEmptyChanged event, LoadIgnoreState, which returns a bool, the IStatisticItem list the manager
 * scores, and the action types the group counts for itself.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Jaltario.GeneralGroups
{
    /// <summary>
    /// Персонализованная группа.
    /// </summary>
    public interface IPersonalizedGroup : IGeneralGroup
    {
        /// <summary>
        /// Событие при изменении пустая ли группа.
        /// </summary>
        event EventHandler IsEmptyChanged;

        Task<bool> LoadIgnoreState(bool isMustUpdate = false, CancellationToken token = default(CancellationToken));

        List<IStatisticItem> GetStatisticItems();

        List<GeneralGroupsStatisticActionType> SpecializedStatisticActionTypes { get; }
    }
}
