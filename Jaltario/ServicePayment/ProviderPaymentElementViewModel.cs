/*
 * Specialises the category entry for providers and adds only a check that flags the entry whose id
 * equals the AnyMobile provider id.
 */
using Caliburn.Micro;
using Jaltario.Common.Api.Http;
using Jaltario.Core.Utils;
using Jaltario.Payments;
using Jaltario.Session.EribAuth;
using Jaltario.Stands.Erib;
using System.Threading.Tasks;
using Jaltario.RequestManagers.Erib;

namespace Jaltario.ServicePayment
{
    public partial class ProviderPaymentElementViewModel : CategoryPaymentElementViewModel
    {
        /// <summary>
        /// The AnyMobile id is looked up through ServicePaymentManager on every read rather than
        /// stored.
        /// </summary>
        public override bool IsAnyMobile => Category.Id == ServicePaymentManager.PrimaryServicePaymentIds.AnyMobile.ProviderId;
        
        public ProviderPaymentElementViewModel(ServicesPaymentElement element)
            : base(element)
        {
        }

    }
}
