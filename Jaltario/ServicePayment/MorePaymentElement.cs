/*
 * An entry that runs a caller-supplied action when executed instead of making a payment. All its
 * display properties are null, and it gives no payment data and an empty scannable value.
 */
namespace Jaltario.ServicePayment
{
    using System;
    using System.Threading.Tasks;

    using Jaltario.Common.Models;
    using Jaltario.Payments;

    public class MorePaymentElement : IPaymentElement, IScannableModel
    {
        private Action _action;

        public MorePaymentElement(Action action)
        {
            _action = action;
        }

        public ServicesPaymentType Type => ServicesPaymentType.custom;

        public string Name => null;

        public string Image => null;

        public string Description => null;

        public string Background => null;

        public PaymentElementData GetPaymentData()
        {
            return null;
        }

        Task<ServicesPaymentParameters> IPaymentElement.Execute(ServicesPaymentParameters parameter)
        {
            // A null action is skipped. The method returns a null task, not a completed one.
            _action?.Invoke();
            return null;
        }

        string IScannableModel.GetScannableValue()
        {
            return string.Empty;
        }
    }
}
