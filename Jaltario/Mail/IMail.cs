/*
 * A full mail as read-only properties: ids and number, state, type and reply method wrapped in
 * EnumHolder, phone, email, subject, body and file name.
 */
using Jaltario.Common.Models;
using Jaltario.Core;

namespace Jaltario.Mail
{
    public interface IMail
    {
        string Id { get; }
        EnumHolder<MailState> State { get; }
        string Num { get; }
        EnumHolder<MailType> Type { get; }
        string ThemeId { get; }
        EnumHolder<MailResponseMethod> ResponseMethod { get; }
        string Phone { get; }
        string EMail { get; }
        string Subject { get; }
        string Body { get; }
        string FileName { get; }
    }
}
