/*
 * Picks whether the receiver account is external (0) or internal (1).
 */
namespace Jaltario.Payments
{
    public enum ReceiverAccountChoiceType
    {
        receiverAccountExternal,
        receiverAccountInternal
    }
}
