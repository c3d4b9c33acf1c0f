/*
 * Starts an auto-payment from an existing document. It picks one of two request-manager calls by
 * form type and passes the document id taken from the step's inner parameters.
 */
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Payments.ViewModels;
using Jaltario.Payments.ViewModels.CustomFields;

using System;
using System.Threading.Tasks;

namespace Jaltario.Payments.Steps
{
    public class CreateAutoPaymentFromDocument : BaseAutoPaymentStep
    {
        protected override Task<PaymentResponse> InternalInit()
        {
            // Only ConnectBillingAutoPaymentByOffer takes the billing long-offer call; every other
            // form type goes to the P2P variant.
            if (InnerParam.Type == PaymentFormType.ConnectBillingAutoPaymentByOffer)
                return EribRequestManager.PaymentMakeLongOfferFromDocument(InnerParam.Id);
            else
                return EribRequestManager.PaymentP2PMakeLongOfferFromDocument(InnerParam.Id);
        }
    }
}
