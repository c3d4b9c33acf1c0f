using System.Collections.Generic;
using System.Threading.Tasks;
using Jaltario.Map;

namespace Jaltario.LoanOffers
{
    /// <summary>
    /// Предложение кредитной карты: само предложение, его варианты и офисы выдачи.
    /// </summary>
    public interface ILoanCardOfferManager
    {
        Task<LoanCardOfferViewModel> GetLoanCardOfferAsync(bool isMustUpdate = false);

        Task<List<LoanCardOfferStageTypeOption>> GetOptionsAsync(bool isMustUpdate = false);

        Task<List<LoanCardOfferOffice>> SelectOfficeAsync(Cashmachine office);
    }
}
