using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jaltario.Telecom
{
    /// <summary>
    /// Запросы к сервису мобильной связи банка: список телефонов клиента и их баланс.
    /// </summary>
    public interface ITelecomRequestManager
    {
        Task<TelecomPhoneListResponse> GetListDaldaRexPhones();

        Task<TelecomClientBalanceResponse> GetClientBalance(List<string> encryptedPhones);
    }
}
