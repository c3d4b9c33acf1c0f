namespace Jaltario.ViewModels.Payments.Ima
{
    /// <summary>
    /// Операция с обезличенным металлическим счетом
    /// </summary>
    public enum ImaOperation
    {
        Buy,
        Sell,
        OpenImaAccount
    }
}
