/*
 * Rate kinds IRate reports: buy or sale, remote or remote card.
 */
namespace Jaltario.Common.Models
{
    public enum CurrencyRateType
    {
        none,
        BUY_REMOTE,
        SALE_REMOTE,
        BUY_REMOTE_CARD,
        SALE_REMOTE_CARD
    }
}
