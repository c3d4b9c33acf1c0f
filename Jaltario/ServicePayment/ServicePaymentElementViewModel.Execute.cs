/*
 * Turns a single service into payment parameters holding only itself, and picks its image from the
 * any-mobile rule or the first available image URL.
 */
using Jaltario.Common;
using Jaltario.Core.Utils;
using Jaltario.Payments;
using Jaltario.Requests;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jaltario.ServicePayment
{
    public partial class ServicePaymentElementViewModel : BasePaymentElementViewModel
    {
        public override async Task<ServicesPaymentParameters> Execute(ServicesPaymentParameters parameter)
        {
            // A new parameters object is filled rather than the caller's; with a null parameter,
            // CategoryId and FromProductId are null and IsAutoPayment is false.
            ServicesPaymentParameters servicesPaymentParameters  = new  ServicesPaymentParameters();
            servicesPaymentParameters.Title = Name;
            servicesPaymentParameters.CategoryId = parameter?.CategoryId;
            servicesPaymentParameters.FromProductId = parameter?.FromProductId;
            servicesPaymentParameters.IsAutoPayment = parameter?.IsAutoPayment ?? false;
            servicesPaymentParameters.Payments = new List<IPaymentElement> { this };

            return servicesPaymentParameters;
        }

        protected override async Task<string> GetImage()
        {
            // A null Provider compares its id as null against the any-mobile provider id.
            if (ServicePaymentManager.PrimaryServicePaymentIds.AnyMobile.ProviderId == Payment.Provider?.Id)
            {
                return AnyMobileImage;
            }
            // The first non-null URL wins, e.g. a provider with no Img falls back to the service's
            // Img, then to the category's ImgUrl.
            var image = await ImageManager.Get(
                    Payment.Provider?.Img
                ?? Payment.Service?.Img
                ?? Payment.Category?.ImgUrl);
            return image;
        }
    }
}
