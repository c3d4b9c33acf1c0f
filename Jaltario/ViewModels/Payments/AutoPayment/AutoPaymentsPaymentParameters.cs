/*
 * Carries the source product identifier passed to the auto-payment list screen.
 */
namespace Jaltario.ViewModels.Payments.AutoPayment
{
    public class AutoPaymentsPaymentParameters
    {
        public string FromProductId { get; set; }
    }
}
