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
        none, servicePayment, jurPayment, payment, ufsPayment
    }
}
