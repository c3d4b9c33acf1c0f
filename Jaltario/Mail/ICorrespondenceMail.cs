/*
 * One message of a mail thread: its time, its direction and its body text.
 */
using Jaltario.Common.Models;
using Jaltario.Core;

namespace Jaltario.Mail
{
    public interface ICorrespondenceMail
    {
        DateTimeHolder DateTime { get; }
        MailDirection Direction { get; }
        string Body { get; }
    }
}
