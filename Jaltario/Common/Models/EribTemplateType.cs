namespace Jaltario.Common.Models
{
    /// <summary>
    /// none is 0. The other values follow declaration order, so append new members at the end.
    /// </summary>
    public enum EribTemplateType
    {
        none, servicesPayments, jurPayment, payment, sms, ExternalProviderPayment, TEMPLATE_CHANGE_ORDER,

        // The names the template payment steps use.
        Service = servicesPayments, Jur = jurPayment, Payment = payment, Sms = sms
    }
}
