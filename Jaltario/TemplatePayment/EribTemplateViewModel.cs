/*
 * Adapts an ERIB template for the template list and the payment flow. The constructor copies the
 * source template's fields into this instance. The interface properties then derive display values
 * from those fields: a status label, a type label, an icon path, a visibility string and the
 * parameters that start a template payment. Labels come from LocalizeStrings.
 */
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Payments;

namespace Jaltario.TemplatePayment
{
    public class EribTemplateViewModel : EribTemplate, ITemplate, ITemplateListItem
    {
        #region ITemplate implementation

        public string Id
        {
            get
            {
                return TemplateId;
            }
        }

        public EribTemplateType Type
        {
            get
            {
                return TemplateType.Value;
            }
        }

        public TemplateListItemType TemplateListItemType
        {
            get
            {
                return TemplateListItemType.erib;
            }
        }

        public PayParameters PaymentParameters
        {
            get
            {
                // A new PayParameters is built on each read. It carries this view model as the
                // template, so the payment flow works from the copied fields.
                var payParams = new PayParameters
                {
                    PaymentType = PaymentFormType.TemplatePayment,
                    StartPaymentType = PaymentFormType.TemplatePayment,
                    Header = TemplateName
                };
                payParams.AddCustomParameter(new TemplatePaymentParams
                {
                    Template = this
                });
                return payParams;
            }
        }

        public string StatusVisible
        {
            get
            {
                // Returns a visibility name as text: the status is hidden for available templates
                // and shown for unavailable ones.
                return Available ? "Collapsed" : "Visible";
            }
        }

        public string StatusString
        {
            get
            {
                // The InternalPayment form counts as active whatever its status. Other forms map
                // by status, and an unlisted status gives an empty string.
                if ((Form != null) && Form.Equals("InternalPayment"))
                    return LocalizeStrings.Get("Активный");
                switch (Status.Value)
                {
                    case PaymentState.WAIT_CONFIRM_TEMPLATE:
                        return LocalizeStrings.Get("Сверхлимитный");
                    case PaymentState.TEMPLATE:
                        return LocalizeStrings.Get("Активный");
                    case PaymentState.SAVED_TEMPLATE:
                        return LocalizeStrings.Get("Сохраненный, но не подтвержденный шаблон");
                    case PaymentState.DRAFTTEMPLATE:
                        return LocalizeStrings.Get("Не полностью заполненный шаблон");
                }
                return "";
            }
        }

        public string TemplateTypeString
        {
            get
            {
                // Checks run in order: the two transfer forms win over the template type, then
                // servicesPayments and jurPayment are tested, and every other case gets the
                // generic label.
                if ((Form == "RurPayment") || (Form == "InternalPayment"))
                    return LocalizeStrings.Get("Перевод");
                if (TemplateType.Value == EribTemplateType.servicesPayments)
                    return LocalizeStrings.Get("Оплата услуг");
                if (TemplateType.Value == EribTemplateType.jurPayment)
                    return LocalizeStrings.Get("Перевод организации");
                return LocalizeStrings.Get("Типовой платеж");
            }
        }

        public string Image
        {
            get
            {
                // Only jurPayment templates get icn_10; every other type, services payments
                // included, uses icn_15.
                if (TemplateType.Value == EribTemplateType.jurPayment)
                    return "/Images/Operations/icn_10.png";
                return "/Images/Operations/icn_15.png";
            }
        }

        #endregion

        public EribTemplateViewModel(EribTemplate baseTemplate)
        {
            // Copies field by field instead of keeping baseTemplate, so later changes to the
            // source object are not seen here.
            Amount = baseTemplate.Amount;
            Available = baseTemplate.Available;
            Form = baseTemplate.Form;
            Status = baseTemplate.Status;

            TemplateId = baseTemplate.TemplateId;
            TemplateName = baseTemplate.TemplateName;
            TemplateType = baseTemplate.TemplateType;
            Status = baseTemplate.Status;
            UsageCounter = baseTemplate.UsageCounter;
        }
    }
}
