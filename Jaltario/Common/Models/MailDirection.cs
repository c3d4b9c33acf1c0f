/*
 * Which side wrote a mail, CLIENT or ADMIN; both mail interfaces expose it.
 */
namespace Jaltario.Common.Models
{
    public enum MailDirection
    {
        none,
        CLIENT,
        ADMIN
    }
}
