/*
 * Builds payment parameters for a mobile payment from a phone number, and exposes the stand's
 * primary service payment ids.
 */
using Jaltario.Payments;
using Jaltario.Stands.Erib;

namespace Jaltario.ServicePayment
{
    public interface IServicePaymentManager
    {
        /// <summary>
        /// Unlike the two loaders below, this call is synchronous.
        /// </summary>
        PayParameters PrepareMobilePaymentParameters(string phoneNumber);
        IPrimaryServicePaymentIds PrimaryServicePaymentIds { get; }
        /// <summary>
        /// Loads payment element view models for an id asynchronously; its optional arguments
        /// default to a null id, no autopayment, and zero for pagination size and count.
        /// </summary>
        System.Threading.Tasks.Task<System.Collections.Generic.List<BasePaymentElementViewModel>> GetCategoriesAndProviders(string id = null, bool isAutoPayment = false, int paginationSize = 0, int count = 0);
        System.Threading.Tasks.Task<System.Collections.Generic.List<BasePaymentElementViewModel>> GetPayments(string id);
    }
}
