/*
 * Exposes the payment ids of the current stand and builds the parameter set that opens a
 * mobile-phone payment form. The ids are fetched from the stands factory on every read rather than
 * stored, so they follow a change of stand. The form is prefilled with a fixed default amount. The
 * given phone number is attached as a custom parameter that marks the payment as the AnyMobile
 * kind.
 */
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
    public partial class ServicePaymentManager : IServicePaymentManager, ICleanable
    {
        /// <summary>
        /// Default top-up amount. It is written into the form as text, giving "100".
        /// </summary>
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

        /// <summary>
        /// The phone number is passed through unchanged. No format check is done here, so null or
        /// empty numbers reach the form as they are.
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

            // The phone number and the AnyMobile service kind travel in a separate custom
            // parameter added after construction. The amount sits in the field prefill.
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
