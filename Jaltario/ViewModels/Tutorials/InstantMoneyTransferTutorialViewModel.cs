/*
 * Tutorial page that is always offered and turns on incognito mode for contacts. IncognitoClick
 * first asks the user to confirm. On confirmation it calls the contacts manager and shows a status
 * message only when that call reports success.
 */
using System;
using System.Runtime.CompilerServices;
using Jaltario.Common;
using Jaltario.Common.Interfaces;
using Jaltario.Contacts;
using Jaltario.Core.Interfaces;

namespace Jaltario.ViewModels.Tutorials
{
    public class InstantMoneyTransferTutorialViewModel : ITutorialViewModel
    {
        private readonly IMessageDialogService _messageDialogService;
        private readonly IContactsManager _contactsManager;
        private readonly IStatusMessageService _statusMessageService;

        public InstantMoneyTransferTutorialViewModel(IMessageDialogService messageDialogService, IContactsManager contactsManager,
            IStatusMessageService statusMessageService)
        {
            _messageDialogService = messageDialogService;
            _contactsManager = contactsManager;
            _statusMessageService = statusMessageService;
        }

        public bool IsEnabled()
        {
            return true;
        }

        public async void IncognitoClick()
        {
            // The dialog offers confirm and cancel buttons. Only the Ok result continues, and any
            // other result ends the method silently.
            var result = await _messageDialogService.ShowDialog("Вы всегда сможете отключить Инкогнито в разделе «Мои настройки»", "Включить", "Отмена");
            if (result == DialogResult.Ok)
            {
                var res = await _contactsManager.SetIncognito(true);
                // A false result from SetIncognito shows nothing, so the user gets no message on
                // failure.
                if (res) _statusMessageService.SetDataToShow("Инкогнито успешно включено");
            }
        }
    }
}
