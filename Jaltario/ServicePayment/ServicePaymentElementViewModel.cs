/*
 * Wraps a stored Payment as a selectable element whose name, description and ids are read from the
 * payment's service, category and provider. Equality and hash codes delegate to the wrapped
 * payment, so two view models over equal payments count as the same item in sets and dictionaries.
 */
using System.Threading.Tasks;
using Jaltario.Payments;
using Jaltario.Payments.Formatters;
using Jaltario.Showcase;
using Jaltario.Common.Api.Http;

namespace Jaltario.ServicePayment
{
    public partial class ServicePaymentElementViewModel : BasePaymentElementViewModel
    {
        protected readonly Payment Payment;
        private string _name;
        protected string _description;

        /// <summary>
        /// The service name is preferred, then the category title, then an empty string. The result
        /// is cached after the first read, even when it is empty.
        /// </summary>
        public override string Name => _name ?? (_name = Payment?.Service?.Name ?? Payment?.Category?.Title ?? string.Empty);

        public override string Description => _description ?? (_description = Payment?.Provider?.Name ?? string.Empty);

        public string CategoryId => Payment.Category?.Id;

        public ServicePaymentElementViewModel(Payment payment)
        {
            Payment = payment;
        }

        /// <summary>
        /// Unlike Name, this reads Service and Provider without null checks, so a payment missing
        /// either one throws.
        /// </summary>
        public override PaymentElementData GetPaymentData()
        {
            return new PaymentElementData
            {
                BillingId = Payment.Billing,
                ServiceId = Payment.Service.Id,
                ProviderId = Payment.Provider.Id,
                IsBarSupported = Payment.IsBarSupported
            };
        }

        public override bool Equals(object obj)
        {
            // The type check runs first, so null or any other type returns false before
            // Payment.Equals is reached.
            return obj is ServicePaymentElementViewModel &&
                   Payment.Equals((obj as ServicePaymentElementViewModel).Payment);
        }

        public override int GetHashCode()
        {
            return Payment.GetHashCode();
        }
    }
}
