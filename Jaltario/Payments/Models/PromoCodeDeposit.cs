using Jaltario.Common.Models;

namespace Jaltario.Payments.Models
{
    /// <summary>
    /// The deposit a promo code applies to; no screen reads its details.
    /// </summary>
    public class PromoCodeDeposit : ModelBase
    {
    }
}
