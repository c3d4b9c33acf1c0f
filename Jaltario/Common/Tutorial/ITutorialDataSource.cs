/*
 * Storage of seen-tutorial records: TutorialService skips any tutorial whose type name matches a
 * stored Id, then stores records for pages it showed.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Jaltario.Common.Db;

namespace Jaltario.Common.Tutorial
{
    /// <summary>
    /// Keeps which guides were seen.
    /// </summary>
    public interface ITutorialDataSource
    {
        Task<List<TutorialViewedInfo>> GetInfosAsync();
        Task<int> InsertOrReplaceInfosAsync(IEnumerable<TutorialViewedInfo> info);
    }
}
