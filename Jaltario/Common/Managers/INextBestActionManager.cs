using System.Collections.Generic;
using System.Threading.Tasks;
using Jaltario.Payments;

namespace Jaltario.Common.Managers
{
    /// <summary>
    /// Предлагаемые следующие действия (повторы частых операций из истории).
    /// </summary>
    public interface INextBestActionManager
    {
        Task<List<HistoryOperation>> GetPrefferedOperationsAsync(bool isMustUpdate);
    }
}
