/*
 * Bundles a mail list item, a message and a folder into one navigation parameter.
 */
using Jaltario.Mail;
using Jaltario.Models;

namespace Jaltario.ViewModels.Mail
{
    public class MailParametrs
    {
        public MailListItem MailListItem;
        public Jaltario.Mail.Mail Mail;
        public MailListFolder MailListFolder;
    }
}
