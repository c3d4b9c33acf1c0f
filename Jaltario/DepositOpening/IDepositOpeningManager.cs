using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jaltario.DepositOpening
{
    /// <summary>
    /// Список вкладов для открытия, их условия и подробная информация.
    /// </summary>
    public interface IDepositOpeningManager
    {
        Task<IEnumerable<Deposit>> GetDepositsList();

        Task<List<ConditionItem>> GetConditionsList(Deposit deposit);

        Task<DepositsProductsInfoResponse> GetDepositInfoFull(Deposit deposit);

        Task<Deposit> GetDepositTypeByTitle(string title);
    }
}
