/*
 * Per-product detail queries: raw details as object, details as strings, operations, bank details
 * and delivery-card details, three of them with an isMustUpdate flag, plus renaming a product by
 * type and id with a bool result.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Jaltario.Common.Models;
using Jaltario.Payments;

namespace Jaltario.Common.Managers
{
    public interface IProductDetailsManager
    {
        object GetRawDetails(IProduct product);

        Task<List<string>> GetDetails(IProduct product, bool isMustUpdate = false);

        Task<List<ProductOperationViewModel>> GetOperations(IProduct product, bool isMustUpdate = false);

        Task<ProductBankDetails> GetBankDetails(IProduct product);

        Task<DetailInfoDeliveryCardResponse> GetDeliveryCardDetails(string id, bool isMustUpdate = false);

        Task<bool> EditProductName(ProductType type, string id, string newName);
    }
}
