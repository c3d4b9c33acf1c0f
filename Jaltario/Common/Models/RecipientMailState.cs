/*
 * Recipient state of a mail: READ, NEW, ANSWER or DRAFT; IMailListItem wraps it in EnumHolder.
 */
namespace Jaltario.Common.Models
{
    public enum RecipientMailState
    {
        none,
        READ,
        NEW,
        ANSWER,
        DRAFT
    }
}
