/*
 * Contract for loading the auto-payment list, one payment's details and a page of its operations.
 * The update flags default to false, and operations are requested from an offset.
 */
using Jaltario.Common.Models;

namespace Jaltario.AutoPayments
{
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface IAutoPaymentManager
    {
        Task<IEnumerable<RegularPayment>> GetAutoPaymentListAsync(bool isMustUpdate = false);
        Task<AutoPaymentDetailsResult> GetDetailsAsync(RegularPayment autoPayment, bool isMustUpdate = false);
        Task<List<AutoPaymentOperationViewModel>> GetOperationsAsync(RegularPayment autoPayment, int offset);
    }
}
