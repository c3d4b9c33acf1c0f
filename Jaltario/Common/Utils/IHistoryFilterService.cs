/*
 * Filters a list of history operations by the given filter types.
 */
using System.Collections.Generic;
using Jaltario.Payments;

namespace Jaltario.Common.Utils
{
    public interface IHistoryFilterService
    {
        List<HistoryOperation> ApplyFilter(List<HistoryOperation> operations, FilterType filterTypes);
    }
}
