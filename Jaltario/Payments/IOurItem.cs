/*
 * Exposes a record's external number, message to receiver, masked PAN and EncriptedPAN as Field
 * values; only ExternalNumber is read-only.
 */
namespace Jaltario.Payments
{
    public interface IOurItem
    {
        Field ExternalNumber { get; }
        Field MessageToReceiver { get; set; }
        Field MaskedPAN { get; set; }
        Field EncriptedPAN { get; set; }
    }
}
