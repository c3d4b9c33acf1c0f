/*
 * Confirmation kind: none, an SMS password or a card password; none is zero.
 */
namespace Jaltario.Common.Models
{
    public enum ConfirmType
    {
        none,
        smsPassword,
        cardPassword,
    }
}
