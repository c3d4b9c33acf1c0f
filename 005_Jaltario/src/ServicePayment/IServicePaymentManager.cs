using Jaltario.Payments;
using Jaltario.Stands.Erib;

namespace Jaltario.ServicePayment
{
    /// <summary>
    /// Builds payment parameters from a phone number and exposes the primary payment ids.
    /// </summary>
    public interface IServicePaymentManager
    {
        PayParameters PrepareMobilePaymentParameters(string phoneNumber);
        IPrimaryServicePaymentIds PrimaryServicePaymentIds { get; }
    }
}
