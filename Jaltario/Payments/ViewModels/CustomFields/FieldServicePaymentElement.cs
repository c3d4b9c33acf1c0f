/*
 * Wraps a service payment element in a field model that stays visible only if the element has a
 * non-empty Name or Description.
 */
using Jaltario.ServicePayment;

namespace Jaltario.Payments.ViewModels.CustomFields
{
    public class FieldServicePaymentElement : FieldViewModel
    {
        public IPaymentElement PaymentElement { get; }

        public FieldServicePaymentElement(IPaymentElement paymentElement)
        {
            PaymentElement = paymentElement;
            Visible = true;
            Visible = !string.IsNullOrEmpty(paymentElement.Name) || !string.IsNullOrEmpty(paymentElement.Description);
        }
    }
}
