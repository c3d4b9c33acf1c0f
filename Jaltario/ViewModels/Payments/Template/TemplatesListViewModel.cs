/*
 * Builds the template screen's list from three sources, in order: favorite contacts, ERIB
 * templates and SMS templates. It lets the user delete a template after a confirmation dialog.
 * Tapping an item navigates to the payment screen, and for P2P items it first looks up the card's
 * currency through the transfer manager. Loading, deletion and the currency lookup all run through
 * AddTask. The splash flag is kept in sync with user settings.
 */
using Caliburn.Micro;
using Jaltario.Common.Configuration;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Contacts;
using Jaltario.Core.Interfaces;
using Jaltario.P2PTransfer;
using Jaltario.Payments;
using Jaltario.TemplatePayment;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Jaltario.ViewModels.Payments.Template
{
    public class TemplateParameter
    {
        public string FromId { get; set; }
    }

    public class TemplatesListViewModel : PopupLoadingViewModel
    {
        private readonly IContactsManager _phoneManager;
        private readonly ITemplatesManager _templatesManager;
        private readonly IUserSettings _userSettings;
        private readonly IMessageDialogService _messageDialogService;
        private readonly IStatusMessageService _statusMessageService;
        private readonly IP2PTransferManager _p2pTransferManager;
        private ObservableCollection<ITemplateListItem> _templates;
        private bool _splashIsVisible;

        public TemplateParameter Parameter { get; set; }

        public ObservableCollection<ITemplateListItem> Templates
        {
            get => _templates;
            set => Set(ref _templates, value);
        }

        public bool SplashIsVisible
        {
            get => _splashIsVisible;
            // The setter writes through to user settings, so hiding the splash persists. The
            // constructor's assignment reads the stored value and also writes that same value
            // back.
            set
            {
                Set(ref _splashIsVisible, value);
                _userSettings.TemplatesSplashIsVisible = value;
            }
        }

        public TemplatesListViewModel(
            IContactsManager phoneManager,
            IP2PTransferManager p2pTransferManager,
            ITemplatesManager templatesManager,
            IUserSettings userSettings,
            IMessageDialogService messageDialogService,
            IStatusMessageService statusMessageService)
        {
            this._phoneManager = phoneManager;
            this._templatesManager = templatesManager;
            this._userSettings = userSettings;
            this._messageDialogService = messageDialogService;
            this._p2pTransferManager = p2pTransferManager;
            this._statusMessageService = statusMessageService;
            this.Templates = new ObservableCollection<ITemplateListItem>();
            this.SplashIsVisible = _userSettings.TemplatesSplashIsVisible;
        }

        /// <summary>
        /// Runs the first load without forcing an update, so the managers decide whether cached
        /// templates are enough.
        /// </summary>
        protected override async void OnInitialize()
        {
            base.OnInitialize();
            await this.AddTask(t => Load(false, t));
        }

        /// <summary>
        /// Each await is followed by a cancellation check that returns before Templates is touched,
        /// so a cancelled load keeps the previous list rather than a partial one. A source that
        /// returns null is skipped. With two favorite contacts, no ERIB result and three SMS
        /// templates, the list holds five items: the contacts first, then the SMS templates.
        /// </summary>
        public override async Task Load(bool isMustUpdate = false, CancellationToken token = default(CancellationToken))
        {
            List<ITemplateListItem> result = new List<ITemplateListItem>();
            var contacts = await _phoneManager.GetContacts(true);
            if (token.IsCancellationRequested) return;

            if (contacts != null)
                result.AddRange(contacts.Where((contact) => contact.IsFavorite));

            var erib = await _templatesManager.GetEribTemplatesAsync(isMustUpdate);
            if (token.IsCancellationRequested) return;

            if (erib != null)
                result.AddRange(erib);

            var mbk = await _templatesManager.GetSmsTemplatesAsync(isMustUpdate);
            if (token.IsCancellationRequested) return;

            if (mbk != null)
                result.AddRange(mbk);

            // Replacing the whole collection raises a single property change for Templates instead
            // of one notification per added item.
            Templates = new ObservableCollection<ITemplateListItem>(result);
        }

        public void SplashTapped()
        {
            SplashIsVisible = false;
        }

        /// <summary>
        /// The local list changes only if the confirmed removal reports success. Matching casts
        /// each item to ITemplate, so items of other types compare a null Id and are never removed.
        /// If nothing matches, Remove receives null and leaves the list unchanged.
        /// </summary>
        public async void OnRemoveTemplate(ITemplate template)
        {
            var result = await this._messageDialogService.ShowDialog(LocalizeStrings.Get("Вы действительно хотите удалить шаблон?"), LocalizeStrings.Get("удалить"), LocalizeStrings.Get("отмена"));
            if (result == DialogResult.Ok)
            {
                this.DemoService.CheckDemoMode();
                var isDeleted = await this.AddTask(this._templatesManager.RemoveTemplate(template.Id));
                if (isDeleted.Result)
                    this.Templates.Remove(this.Templates.FirstOrDefault(s => (s as ITemplate)?.Id == template.Id));
            }
        }

        /// <summary>
        /// Contact and template links navigate straight away with the item's own payment
        /// parameters. P2P links first need the receiver card's currency.
        /// </summary>
        public async void OnClick(ITemplateListItem selectedItem)
        {
            this.DemoService.CheckDemoMode();
            switch (selectedItem.TemplateListItemType)
            {
                case TemplateListItemType.ContactLink:
                case TemplateListItemType.TemplateLink:
                    {
                        this.NavigationService.NavigateToViewModel<PaymentViewModel>(selectedItem.PaymentParameters);
                        break;
                    }
                case TemplateListItemType.P2PLink:
                    {
                        var paymentParams = selectedItem.PaymentParameters;
                        var rurParams = paymentParams.GetCustomParameters<RurPaymentParams>();
                        string cardNumber = rurParams.Number;

                        // If the lookup task was cancelled, the click ends without a message or
                        // navigation.
                        var cardCurrencyTask = await this.AddTask(_p2pTransferManager.CardsCurrency(RurPaymentReceiverSubType.Card, cardNumber, false));
                        if (cardCurrencyTask.IsCanceled) 
                            break;
                        var cardCurrency = cardCurrencyTask.Result;

                        // A null currency means no card was found for the number. The user gets a
                        // status message with the formatted number and stays on this screen.
                        if (cardCurrency == null)
                        {
                            this._statusMessageService.SetDataToShow(LocalizeStrings.Get("Не найдено карты по запрошенному номеру: ") + cardNumber.Formated());
                            break;
                        }

                        // The resolved currency is stored on the RUR parameters before
                        // paymentParams is passed to the payment screen.
                        rurParams.BuyAmountCurrency = cardCurrency;
                        this.NavigationService.NavigateToViewModel<PaymentViewModel>(paymentParams);
                        break;
                    }
            }
        }

        /// <summary>
        /// The refresh button forces the managers to update instead of relying on what they already
        /// hold, and runs without a cancellation token.
        /// </summary>
        public async void AppBarButtonRefreshClick()
        {
            await this.AddTask(Load(true));
        }
    }
}
