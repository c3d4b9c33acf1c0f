/*
 * Loads the inbox into an observable list once, through the mail manager, and keeps it until an
 * update is forced. Load skips while a load is already running, or when a list exists and no
 * update is forced. It drops the result if cancellation was requested during the fetch.
 */
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Jaltario.Mail;
using Jaltario.Models;
using Jaltario.Services;
using Jaltario.Services.Text;

namespace Jaltario.ViewModels.Mail
{
    public class InboxMailViewModel : LoadingViewModelBase
    {
        protected readonly IMailManager _mailManager;
        private ObservableCollection<MailListItem> mailList;
        public ObservableCollection<MailListItem> MailList
        {
            get { return mailList; }
            set
            {
                if (Equals(mailList, value)) return;
                mailList = value;
                NotifyOfPropertyChange(() => MailList);
            }
        }

        public override async Task Load(bool isMustUpdate = false, CancellationToken token = default(CancellationToken))
        {
            if (IsLoading) return;
            if (MailList != null && !isMustUpdate) return;
            var messages = await GetMessages();
            // Cancellation is checked only after the fetch, so a cancelled load still waits for
            // the fetch but leaves the list unchanged.
            if (token.IsCancellationRequested) return;
            MailList = new ObservableCollection<MailListItem>(messages);
        }

        public InboxMailViewModel(IMailManager mailManager)
        {
            _mailManager = mailManager;
        }

        /// <summary>
        /// Subclasses can override this to list another folder while keeping the loading rules in
        /// Load.
        /// </summary>
        protected virtual Task<MailListItem[]> GetMessages()
        {
            return _mailManager.GetInboxAsync();
        }
    }
}
