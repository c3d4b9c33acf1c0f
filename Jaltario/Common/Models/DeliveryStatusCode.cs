namespace Jaltario.Common.Models
{
    /// <summary>
    /// none is 0 and covers a delivery status that is missing or not set.
    /// </summary>
    public enum DeliveryStatusCode
    {
        none,
        /// <summary>
        /// The long uppercase names must match the status codes exactly.
        /// </summary>
        ERIB_IR_INPRODUCTION,
        ERIB_IR_DELIVERING,
        ERIB_IR_CONTACTBANK,
        ERIB_IR_READY,
        ERIB_IR_NOTAVAILABLE,
        /// <summary>
        /// Names the card delivery view gives the statuses.
        /// </summary>
        Manufactured = ERIB_IR_INPRODUCTION,
        DeliveryToOffice = ERIB_IR_DELIVERING,
        ContactWithBank = ERIB_IR_CONTACTBANK,
        DeliveryReady = ERIB_IR_READY
    }
}
