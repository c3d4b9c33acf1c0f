/*
 * Turns a configured banner entry into a payment element. Name, description and image come from
 * the banner data, and the billing, provider and service ids come from a separate id set. Either
 * input may be null: every value then falls back to an empty string, and the picture falls back to
 * the default provider image. Background is always an empty string.
 */
using System.Threading.Tasks;
using Newtonsoft.Json;
using Jaltario.Common.Configuration;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Payments;

namespace Jaltario.ServicePayment
{
    public class BannerPaymentElement : IPaymentElement, IScannableModel
    {
        private readonly AppConfigSetting.NodeProviderIds _paymentData;

        public string Background => string.Empty;

        public string Image { get; }

        public string Name { get; }

        public string Description { get; }

        public ServicesPaymentType Type => ServicesPaymentType.provider;

        public BannerPaymentElement(AppConfigSetting.ServicePaymentBannerData data,
                                    AppConfigSetting.NodeProviderIds paymentData)
        {
            _paymentData = paymentData;
            // A null banner and a banner with a null icon are treated alike: both give the default
            // provider image.
            Image = data?.ServiceIcon ?? ImageUrlHelper.DefaultProviderImage;
            Name = data?.ServiceName ?? string.Empty;
            Description = data?.ServiceDescription ?? string.Empty;
        }

        public PaymentElementData GetPaymentData()
        {
            // Ids are read from the stored id set on each call. With a null set, all three become
            // empty strings rather than null.
            return new PaymentElementData
            {
                BillingId = _paymentData?.BillingId ?? string.Empty,
                ProviderId = _paymentData?.ProviderId ?? string.Empty,
                ServiceId = _paymentData?.ServiceId ?? string.Empty
            };
        }

        public string GetScannableValue()
        {
            return null;
        }


        public Task<ServicesPaymentParameters> Execute(ServicesPaymentParameters parameter)
        {
            return null;
        }
    }
}
