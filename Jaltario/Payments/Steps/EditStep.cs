/*
 * Opens an existing document for editing by document id and token. After the base callback it may
 * force the initial-data form to a cash-in or cash-out agreement, depending on the payment type
 * the flow started from.
 */
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Payments.ViewModels;
using Jaltario.Payments.ViewModels.CustomFields;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jaltario.Payments.Steps
{
    public class EditStep : PayStep<EditParams>
    {
        protected override Task<PaymentResponse> InternalInit()
        {
            return EribRequestManager.PaymentEdit(InnerParam.DocumentId, InnerParam.Token);
        }

        protected override Task<List<FieldViewModel>> InitCallBack(PaymentResponse obj)
        {
            // The base task is returned as is; this method only changes
            // obj.InitialData.Form.Value, and only when InitialData exists.
            Task<List<FieldViewModel>> task = base.InitCallBack(obj);

            if (obj.InitialData == null)
                return task;

            if (Params.StartPaymentType == PaymentFormType.PhysicalCashInAgreement)
            {
                var repeatParams = Params.GetCustomParameters<RepeatPaymentParams>();
                // Cash-in keeps the agreement form unless the repeat was started with changes.
                if (repeatParams.Type != RepeatPaymentType.WithChanges)
                    obj.InitialData.Form.Value = PaymentFormType.PhysicalCashInAgreement;
            }
            else if (Params.StartPaymentType == PaymentFormType.PhysicalCashOutAgreement
                     && Params.GetCustomParameters<TemplatePaymentParams>().Template.Type != EribTemplateType.ExternalProviderPayment)
            {
                // Cash-out is forced to the agreement form unless the template is an external
                // provider payment.
                obj.InitialData.Form.Value = PaymentFormType.PhysicalCashOutAgreement;
            }

            return task;
        }
    }
}
