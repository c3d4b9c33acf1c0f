using System.Text.RegularExpressions;

namespace Jaltario.Promotion
{
    /// <summary>
    /// Номер промоутера, введённый или отсканированный до входа.
    /// </summary>
    public class PromotionManager : IPromotionManager
    {
        // A promoter number holds 6 to 10 digits.
        private static readonly Regex PromotionIdRegex = new Regex(@"^\d{6,10}$");

        private string _promotionId;

        /// <summary>
        /// A rejected id leaves the one accepted before in place.
        /// </summary>
        public bool TrySetPromotionId(string promotionId)
        {
            if (string.IsNullOrEmpty(promotionId) || !PromotionIdRegex.IsMatch(promotionId))
            {
                return false;
            }

            _promotionId = promotionId;
            return true;
        }

        public string GetPromotionId()
        {
            return _promotionId;
        }
    }
}
