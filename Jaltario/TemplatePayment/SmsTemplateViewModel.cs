/*
 * Adapts an SMS template to the same list and payment interfaces as ERIB templates. Its list item
 * type and template type are both fixed to sms, and its name is the recipient. Its payment
 * parameters point back at this instance to start a template payment.
 */
using Jaltario.Common.Models;
using Jaltario.Payments;

namespace Jaltario.TemplatePayment
{
    public class SmsTemplateViewModel : SmsTemplate, ITemplate, ITemplateListItem
    {
        #region ITemplate implementation

        public TemplateListItemType TemplateListItemType
        {
            get
            {
                return TemplateListItemType.sms;
            }
        }

        public EribTemplateType Type
        {
            get
            {
                return EribTemplateType.sms;
            }
        }

        /// <summary>
        /// The payment header built below therefore shows the recipient.
        /// </summary>
        public string TemplateName => Recipient;

        public PayParameters PaymentParameters
        {
            get
            {
                // A new PayParameters is built on each read, with this view model as the template.
                var payParams = new PayParameters()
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

        #endregion

        public SmsTemplateViewModel(SmsTemplate baseTemplate)
        {
            // Seven fields are copied from baseTemplate, and the view model keeps no reference to
            // the source object.
            Id = baseTemplate.Id;
            Card = baseTemplate.Card;
            Error = baseTemplate.Error;
            Payer = baseTemplate.Payer;
            Recipient = baseTemplate.Recipient;
            SmsTemplateName = baseTemplate.SmsTemplateName;
            State = baseTemplate.State;
        }
    }
}
