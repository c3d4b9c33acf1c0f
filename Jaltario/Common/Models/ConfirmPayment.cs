/*
 * Payment confirmation choice: none, an SMS password or a card password.
 */
namespace Jaltario.Common.Models
{
    public enum ConfirmPayment
    {
        none,
        confirmSmsPassword,
        confirmCardPassword
    }
}
