/*
 * Contract for loading, paging and filtering history operations, with a Clean call for resetting.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Jaltario.Common.Utils;
using Jaltario.Payments;

namespace Jaltario.Common.Managers
{
    public interface IHistoryManager
    {
        bool CanLoadMore();
        void Clean();

        /// <summary>
        /// filterType is nullable here and defaults to FilterType.None, while GetMoreHistoryAsync
        /// takes a non-nullable one with the same default.
        /// </summary>
        Task<List<HistoryOperation>> GetHistoryAsync(bool isMustUpdate, bool isFromNextBestAction, FilterType? filterType = FilterType.None);

        Task<List<HistoryOperation>> GetMoreHistoryAsync(FilterType filterType = FilterType.None);

        List<HistoryOperation> FilterOperations(IEnumerable<HistoryOperation> operations, FilterType filterType);
    }
}
