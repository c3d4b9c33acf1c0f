/*
 * Describes one scannable element of the service payment catalogue: its ServicesPaymentType, its
 * display texts and images, and its payment data. Execute takes and returns
 * ServicesPaymentParameters asynchronously.
 */
using System.Threading.Tasks;
using Jaltario.Common.Models;
using Jaltario.Payments;
using Jaltario.ServicePayment;

namespace Jaltario.ServicePayment
{
    public interface IPaymentElement : IScannableModel
    {
        ServicesPaymentType Type { get; }
        string Name { get; }
        string Description { get; }
        string Image { get; }
        string Background { get; }
        PaymentElementData GetPaymentData();
        Task<ServicesPaymentParameters> Execute(ServicesPaymentParameters parameter);
    }
}
