/*
 * Runs a payment started from a saved template and sends each request to the server call that
 * matches the template's type. Initialisation first fetches the template view, except for SMS
 * templates, and stops with a status message when that view reports an error. The next step saves
 * through type-specific calls, and both callbacks set the form to the standard payment form.
 */
namespace Jaltario.Payments.Steps
{
    using ViewModels;
    using Common.Models;

    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public class TemplatePaymentStep : PayStep<TemplatePaymentParams>
    {
        protected override async Task<PaymentResponse> InternalInit()
        {
            var type = InnerParam.Template.Type;

            // SMS templates skip the template-view check and go straight to their own init call.
            if (type == EribTemplateType.Sms)
                return await EribRequestManager.SmsPaymentInit(InnerParam.Template.Id);

            PaymentResponse template = await EribRequestManager.EribTemplateView(InnerParam.Template.Id);
            // A failed view stops initialisation: its status is queued for display and null is
            // returned instead of a response.
            if (template.Status.Code != EribErrorCode.NoError)
            {
                StatusMessageService.SetDataToShow(template.Status);
                return null;
            }

            // A template type without a case below leaves the response null.
            PaymentResponse response = null;
            switch (type)
            {
                case EribTemplateType.Payment:
                    response = await EribRequestManager.EribPaymentInit(InnerParam.Template.Id);
                    break;
                case EribTemplateType.Service:
                    response = await EribRequestManager.ServicesPaymentsInit(InnerParam.Template.Id);
                    break;
                case EribTemplateType.Jur:
                    response = await EribRequestManager.JurPaymentInit(InnerParam.Template.Id);
                    break;
            }
            return response;
        }

        protected override Task<List<FieldViewModel>> InitCallBack(PaymentResponse obj)
        {
            var result = base.InitCallBack(obj);

            // Для всех шаблонов, кроме Jur, устанавливаем форму платежа в стандартный платеж
            if (this.InnerParam.Template.Type != EribTemplateType.Jur)
            {
                // Initial data takes precedence over the document, and only one of the two form
                // values is changed.
                if (obj.InitialData != null)
                    obj.InitialData.Form.Value = PaymentFormType.Standard;
                else if (obj.Document != null)
                    obj.Document.Form.Value = PaymentFormType.Standard; 
            }

            return result;
        }

        protected override Task<PaymentResponse> InternalNext(PaymentResponse previousResponse,
            IEnumerable<FieldViewModel> previousFields, Dictionary<string, string> dict)
        {
            switch (this.InnerParam.Template.Type)
            {
                case EribTemplateType.Payment:
                    return this.EribRequestManager.EribPaymentSave(dict, this.InnerParam.Template.Id);
                case EribTemplateType.Sms:
                    return this.EribRequestManager.SmsPaymentSave(dict);
                case EribTemplateType.Service:
                    return this.EribRequestManager.ServicesPaymentsTemplateNext(this.InnerParam.Template.Id, dict);
            }
            // Jur templates and any other unlisted type use the base step's next call.
            return base.InternalNext(previousResponse, previousFields, dict);
        }

        protected override Task<List<FieldViewModel>> NextCallBack(PaymentResponse obj)
        {
            var result = base.NextCallBack(obj);

            // Unlike the init callback, this applies to every template type, Jur included, and
            // never touches the document.
            if (obj.InitialData != null)
                obj.InitialData.Form.Value = PaymentFormType.Standard;
            return result;
        }

        /// <summary>
        /// This step does not build fields from initial data or from a document; calling either
        /// builder throws NotSupportedException.
        /// </summary>
        protected override List<FieldViewModel> InitialDataToList(InitialData initData)
        {
            throw new NotSupportedException();
        }

        protected override List<FieldViewModel> DocumentToList(Document document)
        {
            throw new NotSupportedException();
        }
    }
}
