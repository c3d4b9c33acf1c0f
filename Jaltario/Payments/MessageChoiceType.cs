/*
 * Chooses between two message members: ground is 0 and messageToReceiver is 1.
 */
namespace Jaltario.Payments
{
    public enum MessageChoiceType
    {
        ground,
        messageToReceiver
    }
}
