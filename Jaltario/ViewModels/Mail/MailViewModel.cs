/*
 * Hosts three mail lists on a pivot and loads only the list on the selected page. The constructor
 * resolves the child view models from the container, and OnInitialize ties them to this popup's
 * lifecycle. Each activation reloads the current list with a forced update. Tapping an item
 * navigates to a view or edit page, chosen by the selected page and the item's state.
 */
using System;
using Caliburn.Micro;
using Jaltario.Common;
using Jaltario.Mail;
using Jaltario.Utils;
using Windows.UI.Xaml;

namespace Jaltario.ViewModels.Mail
{
    [DemoMarker(false)]
    public class MailViewModel : PopupLoadingViewModel
    {
        /// <summary>
        /// Zero-based pivot page; RefreshState and ItemOnClick accept only 0, 1 and 2 and throw for
        /// any other value.
        /// </summary>
        private int pivotSelectedIndex;
        public int PivotSelectedIndex
        {
            get { return pivotSelectedIndex; }
            set
            {
                if (pivotSelectedIndex == value) return;
                pivotSelectedIndex = value;
                NotifyOfPropertyChange(() => PivotSelectedIndex);
            }
        }

        /// <summary>
        /// RefreshState shows this for pages 0 and 1 and collapses it for page 2.
        /// </summary>
        private Visibility appBarButtonNewMailVisibility;
        public Visibility AppBarButtonNewMailVisibility
        {
            get { return appBarButtonNewMailVisibility; }
            set
            {
                if (appBarButtonNewMailVisibility == value) return;
                appBarButtonNewMailVisibility = value;
                NotifyOfPropertyChange(() => AppBarButtonNewMailVisibility);
            }
        }

        private SendMailViewModel sendMailViewModel;
        public SendMailViewModel SendMailViewModel
        {
            get { return sendMailViewModel; }
            set
            {
                if (Equals(sendMailViewModel, value)) return;
                sendMailViewModel = value;
                NotifyOfPropertyChange(() => SendMailViewModel);
            }
        }

        private InboxMailViewModel inboxMailViewModel;
        public InboxMailViewModel InboxMailViewModel
        {
            get { return inboxMailViewModel; }
            set
            {
                if (Equals(inboxMailViewModel, value)) return;
                inboxMailViewModel = value;
                NotifyOfPropertyChange(() => InboxMailViewModel);
            }
        }

        private DraftMailViewModel draftMailViewModel;
        public DraftMailViewModel DraftMailViewModel
        {
            get { return draftMailViewModel; }
            set
            {
                if (Equals(draftMailViewModel, value)) return;
                draftMailViewModel = value;
                NotifyOfPropertyChange(() => DraftMailViewModel);
            }
        }

        public MailViewModel()
        {
            // Resolved here so the child properties are set before OnInitialize and RefreshState
            // use them.
            SendMailViewModel = IoC.Get<SendMailViewModel>();
            InboxMailViewModel = IoC.Get<InboxMailViewModel>();
            DraftMailViewModel = IoC.Get<DraftMailViewModel>();
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            AnalyticsManager.SendEvent("Profile Feedback Show");
            // ConductWith makes each child activate and deactivate along with this view model.
            SendMailViewModel.ConductWith(this);
            InboxMailViewModel.ConductWith(this);
            DraftMailViewModel.ConductWith(this);
        }

        public async void RefreshState(string parameter = null)
        {
            var isMustUpdate = false;
            // A null or unparsable parameter leaves isMustUpdate false. For example, "True" sets
            // it true, so the child's Load ignores an existing list and fetches again.
            bool.TryParse(parameter, out isMustUpdate);
            switch (PivotSelectedIndex)
            {
                case 0:
                    // AddTask receives a factory taking a cancellation token. The button
                    // visibility is set only after the awaited call returns.
                    await AddTask(token => InboxMailViewModel.Load(isMustUpdate, token));
                    AppBarButtonNewMailVisibility = Visibility.Visible;
                    break;
                case 1:
                    await AddTask(token => SendMailViewModel.Load(isMustUpdate, token));
                    AppBarButtonNewMailVisibility = Visibility.Visible;
                    break;
                case 2:
                    await AddTask(token => DraftMailViewModel.Load(isMustUpdate, token));
                    AppBarButtonNewMailVisibility = Visibility.Collapsed;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("PivotSelectedIndex");
            }
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            // Passing TrueString forces the selected list to reload on every activation, even if
            // it was already loaded.
            RefreshState(Boolean.TrueString);
        }

        public void ItemOnClick(MailListItem item)
        {
            MailListFolder mailListFolder;
            // Maps the selected page to the folder passed on; the third page maps to the archive
            // folder.
            switch (PivotSelectedIndex)
            {
                case 0:
                    mailListFolder = MailListFolder.inbox;
                    break;
                case 1:
                    mailListFolder = MailListFolder.send;
                    break;
                case 2:
                    mailListFolder = MailListFolder.archive;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("PivotSelectedIndex");
            }

            // Only the list item and folder are set; the Mail field stays null here.
            MailParametrs paramets = new MailParametrs()
                {
                    MailListItem = item,
                    MailListFolder = mailListFolder,
                };
                
            // A draft item on the send-folder page opens NewMailViewModel with these parameters;
            // any other item opens ViewMailViewModel.
            if (mailListFolder == MailListFolder.send && item.State.Value == Common.Models.MailState.Draft)
            {
                NavigationService.NavigateToViewModel<NewMailViewModel>(paramets);
            }else
                NavigationService.NavigateToViewModel<ViewMailViewModel>(paramets);


        }

        public async void AppBarButtonNewMailClick()
        {
            // Opens the new-mail page without parameters, unlike the draft path in ItemOnClick.
            NavigationService.NavigateToViewModel<NewMailViewModel>();
        }
    }
}
