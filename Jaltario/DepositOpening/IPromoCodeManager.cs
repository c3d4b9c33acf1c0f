using System.Threading.Tasks;
using Jaltario.Payments.Models;

namespace Jaltario.DepositOpening
{
    /// <summary>
    /// Промокоды для вкладов.
    /// </summary>
    public interface IPromoCodeManager
    {
        Task<PromoCode> ActivatePromoCode(string code);
    }
}
