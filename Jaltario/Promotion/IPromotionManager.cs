/*
 * Stores a promotion id when TrySetPromotionId accepts it, reports whether it did, and returns the
 * stored id.
 */
namespace Jaltario.Promotion
{
    public interface IPromotionManager
    {
        bool TrySetPromotionId(string promotionId);
        string GetPromotionId();
    }
}
