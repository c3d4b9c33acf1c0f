/*
 * Reuses the inbox mail view model unchanged except for where its list comes from: GetMessages is
 * overridden to return the mail manager's archive list.
 */
using System.Threading.Tasks;
using Jaltario.Mail;

namespace Jaltario.ViewModels.Mail
{
    public class DraftMailViewModel : InboxMailViewModel
    {
        #region Constructors and destructors

        public DraftMailViewModel(IMailManager mailManager)
            : base(mailManager)
        {
        }

        #endregion

        #region Protected and private methods

        protected override Task<MailListItem[]> GetMessages()
        {
            return _mailManager.GetArchiveAsync();
        }

        #endregion
    }
}
