namespace Jaltario.Common.Models
{
    /// <summary>
    /// none is 0. The other values follow declaration order, so append new members at the end.
    /// </summary>
    public enum EribTemplateType
    {
        none, servicesPayments, jurPayment, payment, sms
    }
}
