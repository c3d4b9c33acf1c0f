using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jaltario.ServicePayment
{
    /// <summary>
    /// Рекомендованные категории и поставщики услуг.
    /// </summary>
    public interface IServicesPaymentRecommendedManager
    {
        /// <summary>
        /// Async lookups of recommended service-payment categories and providers: the full category
        /// list, one category by its id, and the providers of a category.
        /// </summary>
        Task<List<CategoryRecommended>> GetCategoriesRecommended();

        Task<CategoryRecommended> GetCategory(string categoryId);

        Task<List<ProviderRecommended>> GetProviders(string categoryId);
    }
}
