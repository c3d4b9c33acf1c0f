using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using Jaltario.Analytics;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core.Interfaces;
using Jaltario.Navigation.ViewModels.ServicePayment;
using Jaltario.Payments;
using Jaltario.RequestManagers.Erib;
using Jaltario.Stands.Erib;

namespace Jaltario.ServicePayment
{
    public class ServicePaymentManager : IServicePaymentManager, ICleanable
    {
        private const int AmountPayDefault = 100;

        private readonly IEribStandsFactory _eribStandsFactory;
        private readonly IEribRequestManager _eribRequestManager;
        private readonly IStatusMessageService _statusMessageService;

        public IPrimaryServicePaymentIds PrimaryServicePaymentIds => _eribStandsFactory.GetCurrentStand().PrimaryServicePaymentIds;

        public ServicePaymentManager(IEribStandsFactory eribStandsFactory, 
                                     IEribRequestManager eribRequestManager,
                                     IStatusMessageService statusMessageService)
        {
            _eribStandsFactory = eribStandsFactory;
            _eribRequestManager = eribRequestManager;
            _statusMessageService = statusMessageService;
        }

        public async Task<List<BasePaymentElementViewModel>> GetCategoriesAndProviders(string id, bool isAutoPayment, int paginationSize, int count)
        {
            // Elements of type provider become provider view models and everything else becomes a
            // category; a null list gives null, not an empty list.
            return (await _eribRequestManager.GetCategoriesAndProviders(id, isAutoPayment, paginationSize, count))
                .List?.Select(e => e.Type != ServicesPaymentType.provider
                        ? new CategoryPaymentElementViewModel(e) as BasePaymentElementViewModel : new ProviderPaymentElementViewModel(e))
                    .ToList();
        }

        public async Task<List<BasePaymentElementViewModel>> GetPayments(string id)
        {
            var result = await _eribRequestManager.GetPayments(id);

            // Payments in the AnyMobile category are dropped from this list.
            return result.List?
                .Where(element => !element.Category.IsAnyMobile)
                .Select(p => new ServicePaymentElementViewModel(p) as BasePaymentElementViewModel)
                .ToList();
        }

        /// <summary>
        /// Builds a mobile top-up form with the phone filled in and an amount of 100 by default.
        /// </summary>
        public PayParameters PrepareMobilePaymentParameters(string phoneNumber)
        {
            var payParameters = new PayParameters
            {
                Header =  LocalizeStrings.Get("ОПЛАТА МОБИЛЬНОГО ТЕЛЕФОНА"),
                PaymentType = PaymentFormType.RurPayJurSB,
                FieldPrepareParameters = new FieldsPrepareParameters
                {
                    PrepareAmount = AmountPayDefault.ToString()
                }
            };

            payParameters.AddCustomParameter(new RurPayJurParams
            {
                CustomServiceType = CustomServiceType.AnyMobile,
                PreparePhone = phoneNumber
            });

            return payParameters;
        }

        public void Clean(CleaningState state)
        {
        }
    }
}
