/*
 * Presents a recommended provider as a payment element and passes its title, description, logo and
 * background straight through. The payment ids are built from the provider, and its single Id
 * serves as both the service id and the provider id. The scannable value is an empty string. Every
 * member reads the provider directly, so a null provider makes any of them throw.
 */
using System.Threading.Tasks;
using Newtonsoft.Json;
using Jaltario.Common.Models;
using Jaltario.Payments;
using Jaltario.ServicePayment;

namespace Jaltario.ServicePayment
{
    public class RecommendedPaymentElementViewModel : IPaymentElement, IScannableModel
    {
        protected ProviderRecommended _provider;

        public ServicesPaymentType Type => ServicesPaymentType.recommendedProvider;

        public RecommendedPaymentElementViewModel(ProviderRecommended provider)
        {
            _provider = provider;
        }

        public string Name => _provider.Title;

        public string Description => _provider.Description;

        public string Image => _provider.Logo;

        public string Background => _provider.Background;

        public PaymentElementData GetPaymentData()
        {
            // Not cached: each call builds a new data object from the provider's current values.
            return new PaymentElementData
            {
                BillingId = _provider.BillingId,
                ServiceId = _provider.Id,
                ProviderId = _provider.Id
            };
        }

        public Task<ServicesPaymentParameters> Execute(ServicesPaymentParameters parameter)
        {
            return null;
        }

        string IScannableModel.GetScannableValue()
        {
            return string.Empty;
        }
    }
}
