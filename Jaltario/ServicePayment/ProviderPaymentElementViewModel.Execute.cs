/*
 * Executes a provider element by loading the payments of its category. When there is exactly one,
 * that payment's own Execute result is returned. Otherwise the base result is returned carrying
 * the whole list. Any-mobile providers get a fixed image.
 */
using Newtonsoft.Json;
using Jaltario.Common;
using Jaltario.Common.Models;
using Jaltario.Payments;
using Jaltario.Requests;
using Jaltario.SideMenu;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jaltario.Core;

namespace Jaltario.ServicePayment
{
    public partial class ProviderPaymentElementViewModel : CategoryPaymentElementViewModel
    {
        public override async Task<ServicesPaymentParameters> Execute(ServicesPaymentParameters parameter)
        {
            List<BasePaymentElementViewModel> services = await ServicePaymentManager.GetPayments(Category.Id);
            // The check is false for a null list, an empty list or two or more payments, so all of
            // these fall through to the base path, and a null list ends up as null Payments.
            if (services?.Count == 1)
            {
                return await services.First().Execute(parameter);
            }

            ServicesPaymentParameters servicesPaymentParameters = await base.Execute(parameter);
            servicesPaymentParameters.Payments = services;
            return servicesPaymentParameters;
        }

        protected override async Task<string> GetImage()
        {
            if (IsAnyMobile)
            {
                return AnyMobileImage;
            }

            return await base.GetImage();
        }
    }
}
