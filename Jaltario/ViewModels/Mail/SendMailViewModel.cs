/*
 * Reuses the inbox view model's list behaviour, overriding GetMessages so the list is loaded from
 * GetSentAsync instead.
 */
using System.Threading.Tasks;
using Jaltario.Mail;

namespace Jaltario.ViewModels.Mail
{
    public class SendMailViewModel : InboxMailViewModel
    {
        public SendMailViewModel(IMailManager mailManager) : base(mailManager)
        { }

        protected override Task<MailListItem[]> GetMessages()
        {
            return _mailManager.GetSentAsync();
        }

    }
}
