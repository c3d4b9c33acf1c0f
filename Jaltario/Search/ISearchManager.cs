using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Jaltario.Payments;
using Jaltario.ServicePayment;

namespace Jaltario.Search
{
    /// <summary>
    /// Поиск поставщиков услуг и операций истории (на сервере и среди уже найденного).
    /// </summary>
    public interface ISearchManager
    {
        Task<Tuple<List<HistoryOperation>, List<ServicePaymentElementViewModel>>> Search(string searchText, bool isAutoPayment, string categoryId);

        Tuple<List<HistoryOperation>, List<ServicePaymentElementViewModel>> LifeSearch(string searchKey, bool isAutoPayment, string categoryId);

        Task<List<HistoryOperation>> SearchOnlyHistory(string searchText);
    }
}
