/*
 * The short form of a mail in a list: id, number, subject, time, recipient state, mail state, type
 * and direction.
 */
using Jaltario.Common.Models;
using Jaltario.Core;

namespace Jaltario.Mail
{
    /// <summary>
    /// Элемент списка писем.
    /// </summary>
    public interface IMailListItem
    {
        string Id { get; }
        string Num { get; }
        string Subject { get; }
        DateTimeHolder DateTime { get; }
        EnumHolder<RecipientMailState> RecipientState { get; }
        EnumHolder<MailState> State { get; }
        EnumHolder<MailType> Type { get; }
        MailDirection Direction { get; }
    }
}
