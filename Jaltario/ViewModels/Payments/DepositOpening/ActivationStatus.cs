namespace Jaltario.ViewModels.Payments.DepositOpening
{
    /// <summary>
    /// Состояние активации промокода
    /// </summary>
    public enum ActivationStatus
    {
        None,
        Success
    }
}
