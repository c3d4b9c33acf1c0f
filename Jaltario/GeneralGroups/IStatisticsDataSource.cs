using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jaltario.GeneralGroups
{
    /// <summary>
    /// Usage scores per item and action type.
    /// </summary>
    public interface IStatisticsDataSource
    {
        Task<List<StatisticAction>> GetAllActions();
        Task DecrementAll(int value);
        Task Increment(string itemId, string type);
        Task Compress();
        Task Send();
    }
}
