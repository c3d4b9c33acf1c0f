namespace Jaltario.Common.Extensions
{
    using Models;

    /// <summary>
    /// Класс - расширение для генерации одного типа - строки из другого.
    /// </summary>
    public static class ProductTypeExtensions
    {
        /// <summary>
        /// Возвращает тип продукта используемый в аналитике.
        /// </summary>
        /// <param name="productType">Текущий тип продукта.</param>
        /// <returns>Строка для аналитики.</returns>
        public static string ToAnalyticsString(this ProductType productType)
        {
            // Every product type gets a label for analytics; loans and any unlisted type share the
            // empty string and so cannot be told apart in analytics.
            switch (productType)
            {
                case ProductType.cards:
                    return "Card";
                case ProductType.accounts:
                    return "Deposit";
                case ProductType.loans:
                    // Kept as its own case, separate from the default.
                    return string.Empty;
                case ProductType.targets:
                    return "Goal";
                case ProductType.ima:
                    return "Metal";
                default:
                    return string.Empty;
            }
        }
    }
}
