/*
 * Shows one mail message chosen through Parameter and offers actions on it. When the view loads,
 * GetMail copies the list item and folder from Parameter, then fetches the message and the theme
 * list through AddTask, stopping quietly whenever a task is canceled or returns null. Once Mail is
 * loaded, the user can open its attachment, delete it outside the archive, restore it from the
 * archive, reply to it, or start a new mail. Deleting and restoring navigate back on success. The
 * two Visibility properties start collapsed and are switched on only as loading succeeds.
 */
using System;
using System.IO;
using System.Linq;
using Caliburn.Micro;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core;
using Jaltario.Core.Interfaces;
using Jaltario.Mail;
using Jaltario.Models;
using Windows.Storage;
using Windows.System;
using Windows.UI.Xaml;

namespace Jaltario.ViewModels.Mail
{
    public class ViewMailViewModel : PopupLoadingViewModel
    {
        private readonly IMailManager _mailManager;
        private readonly IStorageFilesService _storageFileService;
        private readonly IMessageDialogService _messageDialogService;
        /// <summary>
        /// Null until GetMail receives a message; the attachment, delete, reply and restore
        /// handlers all read it.
        /// </summary>
        private Jaltario.Mail.Mail _mail;
        private MailListItem _mailListItem;
        private Theme _theme;
        private MailListFolder _mailListFolder;
        /// <summary>
        /// Must be assigned before the view loads: GetMail does nothing while it is null, and
        /// DeleteMail and ClickRestoreButton read its folder directly.
        /// </summary>
        private MailParametrs _parametr;
        /// <summary>
        /// Stays collapsed until a non-null message arrives, so message-dependent content is not
        /// shown empty.
        /// </summary>
        private Visibility _hiddenBeforeGetMail;
        /// <summary>
        /// Made visible only for messages opened from the send folder, and only if the theme list
        /// loaded.
        /// </summary>
        private Visibility _appBarCreateMailVisibility;

        public Jaltario.Mail.Mail Mail
        {
            get { return _mail; }
            set
            {
                // Returning early on an equal value avoids raising a change notification when
                // nothing changed.
                if (Equals(_mail, value)) return;
                _mail = value;
                NotifyOfPropertyChange("Mail");
            }
        }

        public MailListItem MailListItem
        {
            get { return _mailListItem; }
            set
            {
                if (Equals(_mailListItem, value)) return;
                _mailListItem = value;
                NotifyOfPropertyChange("MailListItem");
            }
        }

        public Theme Theme
        {
            get { return _theme; }
            set
            {
                if (Equals(_theme, value)) return;
                _theme = value;
                NotifyOfPropertyChange("Theme");
            }
        }

        public MailListFolder MailListFolder
        {
            get { return _mailListFolder; }
            // Only GetMail assigns this, copying it from Parameter.
            private set
            {
                if (_mailListFolder == value) return;
                _mailListFolder = value;
                NotifyOfPropertyChange("MailListFolder");
            }
        }

        public MailParametrs Parameter
        {
            get { return _parametr; }
            set
            {
                if (Equals(_parametr, value)) return;
                _parametr = value;
                NotifyOfPropertyChange("Parameter");
            }
        }

        public Visibility HiddenBeforeGetMail
        {
            get { return _hiddenBeforeGetMail; }
            set
            {
                if (_hiddenBeforeGetMail == value) return;
                _hiddenBeforeGetMail = value;
                NotifyOfPropertyChange("HiddenBeforeGetMail");
            }
        }

        public Visibility AppBarCreateMailVisibility
        {
            get { return _appBarCreateMailVisibility; }
            set
            {
                if (_appBarCreateMailVisibility == value) return;
                _appBarCreateMailVisibility = value;
                NotifyOfPropertyChange("AppBarCreateMailVisibility");
            }
        }

        public ViewMailViewModel(IStorageFilesService storageFileManager, IMailManager mailManager, IMessageDialogService messageDialogService)
        {
            _mailManager = mailManager;
            _storageFileService = storageFileManager;
            _messageDialogService = messageDialogService;
            // Both start collapsed so nothing tied to a loaded message appears before GetMail
            // decides.
            HiddenBeforeGetMail = Visibility.Collapsed;
            AppBarCreateMailVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Being async void, callers cannot await this, so its results show up only through
        /// property change notifications.
        /// </summary>
        public async void GetMail()
        {
            if (Parameter != null)
            {
                // These are copied before the fetch, so they are set even if the fetch is
                // canceled.
                MailListItem = Parameter.MailListItem;
                MailListFolder = Parameter.MailListFolder;

                // Needs Parameter.MailListItem to be non-null, because its Id selects the message.
                var response = await AddTask(_mailManager.ShowAsync(Parameter.MailListItem.Id));
                if (response.IsCanceled)
                    return;

                Mail = response.Result;
                // A null message leaves HiddenBeforeGetMail collapsed and skips the theme lookup.
                if (Mail == null) return;
                HiddenBeforeGetMail = Visibility.Visible;

                var responseTheme = await AddTask(_mailManager.GetThemesAsync());
                if (responseTheme.IsCanceled) return;

                var themes = responseTheme.Result;
                // A null theme list returns before the send-folder check, so the create button
                // stays hidden as well.
                if (themes == null) 
                    return;
                // Theme ends up null when no Id matches; for example, themes with Ids 1 and 2 and
                // a ThemeId of 3 give null.
                Theme = themes.FirstOrDefault(t => t.Id == Mail.ThemeId);   

                //В папке исходящие показываем кнопку создания нового сообщения 
                if (Parameter.MailListFolder == MailListFolder.send)
                    AppBarCreateMailVisibility = Visibility.Visible;
            }
        }

        protected async void GetAttach()
        {
            // Works only when a message is loaded and names a file.
            if (Mail?.FileName == null) return;
            var response = await AddTask(_mailManager.GetAttachAsync(Mail.Id));
            if (response.IsCanceled) return;
            var attachDataBase64 = response.Result;
            if (attachDataBase64 == null) return;

            // Convert.FromBase64String throws a FormatException if the text is not valid base64.
            byte[] attachData = Convert.FromBase64String(attachDataBase64);

            // Reduces the mail's file name to its last segment, so "docs\report.pdf" becomes
            // "report.pdf"; the check below rejects blank names and names meaning the current or
            // parent folder.
            var fileName = Path.GetFileName(Mail.FileName);
            if (string.IsNullOrWhiteSpace(fileName) || fileName.Trim() == "." || fileName.Trim() == "..")
                return;

            // This is a relative location; the base folder it resolves against is decided by
            // SaveFileAsync.
            var fileLocation = string.Format("MailDataFolder\\{0}", fileName); 

            StorageFile storageFile = await _storageFileService.SaveFileAsync(attachData, fileLocation);

            // With no saved file there is nothing to launch, so the method ends silently.
            if (storageFile == null)
                return;
            await Launcher.LaunchFileAsync(storageFile);
        }

        protected async void DeleteMail()
        {
            // Archived messages cannot be deleted here, and a message must be loaded.
            if (Parameter.MailListFolder != MailListFolder.archive && Mail?.Id != null)
            {
                var response = await AddTask(_mailManager.RemoveAsync(Mail.Id));
                if (response.IsCanceled) return;

                // On success the view navigates back; a false result shows a localized error
                // dialog and stays on the message.
                if (response.Result)
                {
                    NavigationService.SafeGoBack(this);
                }
                else
                {
                    await _messageDialogService.ShowMessage(LocalizeStrings.Get("Ошибка при удалении сообщения"));
                }
            }
        }

        public async void ClickGetAttachButton()
        {
            // GetAttach is async void, so this returns before the attachment is saved or opened.
            GetAttach();
        }

        /// <summary>
        /// The reply gets its own parameters: a copy of Parameter carrying the current message in
        /// the inbox folder, so this view's Parameter keeps the folder it was opened from.
        /// </summary>
        public async void ClickRespondButton()
        {
            // Falls back to Parameter unchanged when no message is loaded; if both are null, no
            // navigation happens.
            var parameter = Parameter;
            if (Parameter != null && Mail != null)
            {
                parameter = new MailParametrs { MailListItem = Parameter.MailListItem, Mail = Mail, MailListFolder = MailListFolder.inbox };
            }

            //перейти  на "Написать письмо"  (NewMailView)
            if (parameter != null)
                NavigationService.NavigateToViewModel<NewMailViewModel>(parameter);
        }

        public async void RestoreDraft()
        {
            // Reads Mail.Id without a null check, so a message must already be loaded; it is
            // reached from ClickRestoreButton only for archived messages.
            var response = await AddTask(_mailManager.RollBackAsync(Mail.Id));
            if (response.IsCanceled) return;

            // Navigates back only on success; a false result leaves the view as it is, with no
            // message shown.
            if (response.Result)
                NavigationService.SafeGoBack(this);
        }

        public async void ClickRestoreButton()
        {
            // This is the counterpart of DeleteMail: archived messages are restored instead of
            // deleted.
            if (Parameter.MailListFolder == MailListFolder.archive)
                RestoreDraft();
        }

        public async void CreateNewMail()
        {
            // Unlike a reply, this passes a null parameter, so no message or folder is handed to
            // NewMailViewModel.
            NavigationService.NavigateToViewModel<NewMailViewModel>(null);
        }

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            // Loading starts only after the view has loaded, so Parameter has to be set by then.
            GetMail();
        }
    }
}
