using Jaltario.Core;

namespace Jaltario.Payments
{
    /// <summary>
    /// The payment form element; unknown form names read as PaymentFormType.none.
    /// </summary>
    public class PaymentFormHolder : EnumHolder<PaymentFormType>
    {
        public PaymentFormHolder()
        {
        }

        public PaymentFormHolder(PaymentFormType value) : base(value)
        {
        }
    }
}
