/*
 * Offer kinds: a new card, a higher limit, or a card type or limit change.
 */
namespace Jaltario.Common.Models
{
    public enum OfferType
    {
        none, newCard, upgradeLimit, changeCardTypeOrLimit
    }
}
