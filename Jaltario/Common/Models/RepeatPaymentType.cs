namespace Jaltario.Common.Models
{
    /// <summary>
    /// none is 0. Append new payment types at the end.
    /// </summary>
    public enum RepeatPaymentType
    {
        /// <summary>
        /// Names keep their spelling for matching by name.
        /// </summary>
        none, servicePayment, jurPayment, payment, ufsPayment,
        /// <summary>
        /// Values the callers name that the list above lacks.
        /// </summary>
        VTB,
        WithChanges,
        /// <summary>
        /// Other names the callers use for the values above.
        /// </summary>
        CommunalsAndServices = servicePayment,
        Jur = jurPayment,
        P2P = payment,
        Ufs = ufsPayment
    }
}
