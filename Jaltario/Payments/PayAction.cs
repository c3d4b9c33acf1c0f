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
        /// that already ran (PaymentViewModel continues it) is showField: the screens that run the
        /// steps before they open the page prepare the parameters or enter them on a step.
        /// </summary>
        Init = init,
        Continue = showField,
        Prepare = showField,
        EnterParams = showField,
        StartWithRequestAction = showField,
        Confirm = showField,
        Offer = showField,
        Pay = showField,
        Payment = showField,
        CheckOEBilling = showField
    }
}
