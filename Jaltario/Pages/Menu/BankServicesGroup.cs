/*
 * Builds the bank-services section of the menu: enabled bank services taken from configuration, a
 * "go to showcase" entry at the end, and an optional credit-card offer that is inserted or removed
 * each time the group loads. Initialize must run first to fill Items. Load, called on every
 * activation, asks the loan-card manager whether an offer exists and keeps the offer item in step
 * with that answer. Selecting an entry either invokes the wrapped service or navigates to the
 * showcase, and the first time the offer appears a one-off dialog invites the user to apply.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Jaltario.Common;
using Jaltario.Common.Configuration;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core.Interfaces;
using Jaltario.GeneralGroups;
using Jaltario.LoanOffers;
using Jaltario.ViewModels;
using Jaltario.ViewModels.LoanCardOffer;
using Jaltario.ViewModels.Showcase;

namespace Jaltario.Pages.Menu
{
    public class BankServicesGroup : LoadingViewModelBase, IGeneralGroup
    {
        private readonly IAppConfigurations _appConfigurations;
        private readonly IUserSettings _userSettings;
        private readonly IMessageDialogService _messageDialogService;
        private readonly IWindowManager _windowManager;
        private readonly ILoanCardOfferManager _loanCardOfferManager;
        private readonly IBankServicesManager _bankServicesManager;
        /// <summary>
        /// Result of the last LoadLoanCardOffer call; TryAddLoanCardOfferItem reads it to decide
        /// whether the offer item should be in the list.
        /// </summary>
        private bool _needLoanCardOffer;
        /// <summary>
        /// The offer item currently tracked, kept so it can be found and removed later; null until
        /// first created and again after cleaning.
        /// </summary>
        private MultiGroupItem _loanCardOfferGroupItem;

        public string GroupId { get { return "BankServicesGroup"; } }
        public double PriorityValue { get { return double.MinValue; } }
        public IGeneralListItem Header { get; }

        private GeneralGroupCollection _items;
        public GeneralGroupCollection Items
        {
            get { return _items; }
            set
            {
                if (Equals(_items, value))
                {
                    return;
                }
                _items = value;
                NotifyOfPropertyChange(() => Items);
            }
        }

        public bool IsEnabled { get { return _appConfigurations.BankServicesEnabled; } }
        public bool IsEmpty { get { return false; } }
        public GroupState State { get { return GroupState.Доступен; } }

        /// <summary>
        /// Serves both as the content of the showcase entry and, via ToString, as its template key;
        /// SelectItem recognises that entry by comparing content to this same object with Equals.
        /// </summary>
        private readonly object _gotoShowcase = "BankServicesGroupShowcaseTemplate";

        public BankServicesGroup(IAppConfigurations appConfigurations, IUserSettings userSettings, IMessageDialogService messageDialogService, IWindowManager windowManager, IBankServicesManager bankServicesManager, ILoanCardOfferManager loanCardOfferManager)
        {
            _appConfigurations = appConfigurations;
            _userSettings = userSettings;
            _messageDialogService = messageDialogService;
            _windowManager = windowManager;
            _bankServicesManager = bankServicesManager;
            _loanCardOfferManager = loanCardOfferManager;
            Items = new GeneralGroupCollection(this);
            Header = new SimpleGeneralListItem
            {
                Group = this,
                Content = new object(),
                Type = GeneralListItemType.Заголовок,
                TemplateKey = "BankServicesGroupHeaderTemplate"
            };
        }

        public void Initialize()
        {
            // The two Add calls put the charity and SMS types on the configured list itself, and
            // Distinct then drops repeats, so each service type appears at most once even if
            // configuration already lists it.
            var services = _appConfigurations.GeneralBankServices;
            services.Add(BankServiceType.Благотворительность);
            services.Add(BankServiceType.СМС_сервис);
            // Types with no matching enabled service become null in Create and are dropped before
            // Take, so the configured count limits shown services rather than requested types;
            // with a count of 3 and five types of which one is disabled, the first three usable
            // ones are shown.
            services.Distinct().ToList()
                .Select(serviceType => _bankServicesManager.GetServiceByType(serviceType))
                .Select(BankServiceGroupItem.Create)
                .Where(service => service != null)
                .Take(_appConfigurations.GeneralBankServicesCount)
                .Apply(service => Items.Add(new MultiGroupItem { Content = service, Group = this, TemplateKey = "BankServicesGroupItemTemplate" }));

            // Added last, so it sits at the end of the list; the offer item is later inserted just
            // before it.
            Items.Add(new MultiGroupItem { Content = _gotoShowcase, Group = this, TemplateKey = _gotoShowcase.ToString() });
        }

        protected override async void OnActivate()
        {
            base.OnActivate();
            // Reloads the offer on every activation without forcing an update.
            await Load();
        }

        public override async Task Load(bool isMustUpdate = false, CancellationToken token = new CancellationToken())
        {
            // Order matters: the flag must be settled before TryAddLoanCardOfferItem reads it.
            await LoadLoanCardOffer(isMustUpdate, token);
            TryAddLoanCardOfferItem();
        }

        public void SelectItem(IGeneralListItem item)
        {
            if (item == null || item.Content == null)
            {
                return;
            }

            var bankService = item.Content as BankServiceGroupItem;
            if (bankService != null)
            {
                // Service entries are checked first; the analytics tag marks this group as the
                // source before the service action runs.
                bankService.WithAnalitycsParam("bankServicesGroup").Invoke();
                return;
            }

            if (item.Content.Equals(_gotoShowcase))
            {
                NavigationService.NavigateToViewModel<ShowcaseMainViewModel>();
                return;
            }
        }

        private async Task LoadLoanCardOffer(bool isMustUpdate, CancellationToken token)
        {
            var result = await _loanCardOfferManager.GetLoanCardOfferAsync(isMustUpdate);
            // A cancelled load clears the flag instead of keeping the old value, so the following
            // TryAddLoanCardOfferItem removes any offer item already shown.
            if (token.IsCancellationRequested)
            {
                _needLoanCardOffer = false;
                return;
            }
            // Any non-null offer counts; its contents are not inspected here.
            _needLoanCardOffer = result != null;
        }

        private void TryAddLoanCardOfferItem()
        {
            if (!_needLoanCardOffer)
            {
                TryRemoveLoanCardOffer();
                return;
            }
            // Prevents inserting a second copy when Load runs again while the offer is still
            // shown.
            if (_loanCardOfferGroupItem != null && Items.Contains(_loanCardOfferGroupItem))
            {
                return;
            }
            var bankService = _bankServicesManager.GetServiceByType(BankServiceType.КредитнаяКарта);
            var typedBankService = BankServiceGroupItem.Create(bankService);
            // The credit-card service may be missing or disabled; then no item is added and no
            // dialog is shown.
            if (typedBankService == null)
            {
                return;
            }
            _loanCardOfferGroupItem = new MultiGroupItem
            {
                Content = typedBankService,
                Group = this,
                TemplateKey = "BankServicesGroupItemTemplate"
            };
            // Inserts before the last entry, normally the showcase link: with three services plus
            // the showcase, Count is 4 and the offer goes to index 3; Max keeps the index at 0 for
            // an empty list, where Count - 1 would be -1.
            var index = System.Math.Max(Items.Count - 1, 0);
            Items.Insert(index, _loanCardOfferGroupItem);
            TryShowLoanCardOfferMessage();
        }

        private async void TryShowLoanCardOfferMessage()
        {
            // No prompt in demo mode or while another window is open; the first-show flag then
            // stays set, so the prompt can still appear on a later insertion.
            if (DemoService.IsDemo || _windowManager.IsOpen)
            {
                return;
            }
            if (!_userSettings.FirstShowLoanCardOffer)
            {
                return;
            }
            // Cleared before the dialog is awaited, so the prompt is shown only once whatever the
            // user answers.
            _userSettings.FirstShowLoanCardOffer = false;
            var result = await _messageDialogService.ShowDialog(LocalizeStrings.Get("Для вас готово персональное предложение - бесплатная кредитная карта"),
                LocalizeStrings.Get("Оформление кредитной карты"),
                LocalizeStrings.Get("Оформить"),
                LocalizeStrings.Get("Отмена"));
            // Only the confirm button leads to the offer details; cancelling just closes the
            // dialog.
            if (result == DialogResult.Ok)
            {
                NavigationService.NavigateToViewModel<LoanCardOfferDetailsViewModel>();
            }
        }

        /// <summary>
        /// The state argument is not used; every clean removes the offer item.
        /// </summary>
        public void Clean(CleaningState state)
        {
            CleanLoanCardOffer();
        }

        private void CleanLoanCardOffer()
        {
            TryRemoveLoanCardOffer();
            // Forgetting the item means the next load builds a fresh one.
            _loanCardOfferGroupItem = null;
        }

        private void TryRemoveLoanCardOffer()
        {
            if (_loanCardOfferGroupItem != null && Items.Contains(_loanCardOfferGroupItem))
            {
                Items.Remove(_loanCardOfferGroupItem);
            }
        }

        /// <summary>
        /// Wraps a service that passed Create's checks so the list holds only enabled,
        /// group-capable entries; every member forwards to the wrapped service.
        /// </summary>
        private class BankServiceGroupItem : IBankServiceGroupItem
        {
            private readonly IBankServiceGroupItem _innerContent;
            public BankServiceType Type { get { return _innerContent.Type; } }
            public bool IsEnabled { get { return _innerContent.IsEnabled; } }
            public string Title { get { return _innerContent.Title; } }
            public string Description { get { return _innerContent.Description; } }
            public string Icon { get { return _innerContent.Icon; } }


            private BankServiceGroupItem(IBankServiceGroupItem content)
            {
                _innerContent = content;
            }

            public IBankServiceAction WithAnalitycsParam(string from)
            {
                return _innerContent.WithAnalitycsParam(from);
            }

            public void Invoke()
            {
                _innerContent.Invoke();
            }

            public static BankServiceGroupItem Create(IBankService bankService)
            {
                // Returns null for services that do not implement the group-item interface or are
                // disabled; callers treat null as "do not show".
                var typedBankService = bankService as IBankServiceGroupItem;
                if (typedBankService == null || !typedBankService.IsEnabled)
                {
                    return null;
                }
                return new BankServiceGroupItem(typedBankService);
            }
        }
    }
}
