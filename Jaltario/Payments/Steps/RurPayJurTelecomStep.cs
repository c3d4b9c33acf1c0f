namespace Jaltario.Payments.Steps
{
    /// <summary>
    /// Создает шаги для оплаты услуг оператора связи банка (форма BillPaymentServiceTelecom).
    /// The form is the generic service payment; naming its own subtype keeps the step from
    /// being dispatched again to itself.
    /// </summary>
    public class RurPayJurTelecomStep : RurPayJurStep
    {
        protected override PaymentFormType SubType => PaymentFormType.BillPaymentServiceTelecom;
    }
}
