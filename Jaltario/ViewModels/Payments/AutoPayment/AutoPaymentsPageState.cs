namespace Jaltario.ViewModels.Payments.AutoPayment
{
    /// <summary>
    /// Есть ли автоплатежи на экране
    /// </summary>
    public enum AutoPaymentsPageState
    {
        Empty,
        IsNotEmpty
    }
}
