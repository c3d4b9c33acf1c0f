namespace Jaltario.Payments
{
    /// <summary>
    /// The member names are lowercase and should be kept exactly as spelled.
    /// </summary>
    public enum PayAction
    {
        init,
        showField,
        /// <summary>
        /// Other names the callers use. A start from the first request is init; a page opened on a step
        /// that already ran (PaymentViewModel continues it) is showField.
        /// </summary>
        Init = init,
        Prepare = init,
        EnterParams = init,
        Continue = showField,
        StartWithRequestAction = showField,
        Confirm = showField,
        Offer = showField,
        Pay = showField,
        Payment = showField,
        CheckOEBilling = showField
    }
}
