/*
 * View model for the first step of a person-to-person transfer. The user types a phone, card or
 * account number, or picks a contact; the model works out the receiver type and starts a payment,
 * then navigates on with the resulting PayParameters. Parameter must be assigned before the view
 * model is initialized, because OnInitialize, OnActivate, Title and the handlers all read it.
 * Phone input goes through ContactSelected, and card or account input goes through
 * AppBarButtonNextClick. For cards, AppBarButtonNextClick first calls GetReceiverType. Both
 * handlers then call TransferNext or AutoTransferNext, depending on IsAutoTransfer. A null result
 * from those means failure, except in auto-transfer edit mode, where the number is written back
 * into Parameter.EditField.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Components.Appbar;
using Jaltario.Components.Controls;
using Jaltario.Contacts;
using Jaltario.Core;
using Jaltario.Core.Interfaces;
using Jaltario.Payments;
using Jaltario.P2PTransfer;
using Jaltario.Payments.P2PTransfer;
using Jaltario.Validation;
using Windows.UI.Popups;
using Jaltario.WindowsPhone.XAML;
using Jaltario.Pages.Payments.P2PTransfer;
using Windows.UI.Xaml;

namespace Jaltario.ViewModels.Payments.P2PTransfer
{
    /// <summary>
    /// Remote calls are wrapped in the base class's AddTask, whose awaited result exposes
    /// IsCanceled and Result; a canceled result makes the handler return without any message.
    /// </summary>
    public class P2PTransferFirstStepViewModel : PopupLoadingViewModel
    {
        /// <summary>
        /// Обьект строки ввода
        /// </summary>
        private string _searchText = "";

        /// <summary>
        /// Сервис получения контактов
        /// </summary>
        private readonly IContactsManager _contactsManager;

        /// <summary>
        /// Общий сервис бизнес логики
        /// </summary>
        private readonly IPayService _payService;

        /// <summary>
        /// Сервис сообщения о состоянии
        /// </summary>
        private readonly IStatusMessageService _statusMessageService;

        /// <summary>
        /// Used to check a card's issuing bank and to look up the currency of a card or phone
        /// receiver.
        /// </summary>
        private readonly IP2PTransferManager _p2pTransferManager;

        /// <summary>
        /// Обьект регулярного выражения
        /// </summary>
        private readonly Regex _cardAccountNumbeRegex = new Regex("[^•0-9]");

        /// <summary>
        /// Input type used in place of PaymentType whenever PaymentType is Auto.
        /// </summary>
        private TextBoxValidationType _autoType;

        /// <summary>
        /// Параметры перевода
        /// </summary>
        private P2PTransferParameters _parameter;

        /// <summary>
        /// Тип ввода строки поиска
        /// </summary>
        private TextBoxValidationType _paymentType;

        private bool _appBarButtonNextIsEnabled;

        #region Properties

        /// <summary>
        /// Effective input type. For example, PaymentType Auto with AutoType CardNumber gives
        /// CardNumber; any other PaymentType is returned as is.
        /// </summary>
        public TextBoxValidationType CurrentPaymentType
        {
            get { return PaymentType == TextBoxValidationType.Auto ? AutoType : PaymentType; }
        }

        public TextBoxValidationType AutoType
        {
            get { return _autoType; }
            set
            {
                if (_autoType == value)
                    return;
                Set(ref _autoType, value);
                // CurrentPaymentType and the Next button visibility both derive from AutoType, so
                // bindings must be told to re-read them.
                NotifyOfPropertyChange(nameof(CurrentPaymentType));
                NotifyOfPropertyChange(nameof(AppBarButtonNextVisibility));
                NotifyOfPropertyChange(nameof(AutoType));
            }
        }

        /// <summary>
        /// Параметры перевода
        /// </summary>
        public P2PTransferParameters Parameter
        {
            get { return _parameter; }
            set
            {
                if (Equals(_parameter, value))
                    return;
                _parameter = value;
                // Title and ShowAccount are computed from Parameter, so they are refreshed
                // whenever it is replaced.
                NotifyOfPropertyChange(nameof(Title));
                NotifyOfPropertyChange(nameof(ShowAccount));
                NotifyOfPropertyChange(nameof(Parameter));
            }
        }

        /// <summary>
        /// Шапка страницы
        /// </summary>
        public string Title
        {
            // A null or empty Parameter.Title falls back to a localized default in all capitals.
            get { return !string.IsNullOrEmpty(Parameter.Title) ? Parameter.Title : LocalizeStrings.Get("Перевод", CaseType.AllCapital); }
        }

        /// <summary>
        /// Показать счет
        /// </summary>
        public bool ShowAccount
        {
            // The account option is hidden for auto-transfers, which AutoTransferNext accepts only
            // for phone and card receivers.
            get { return !Parameter.IsAutoTransfer; }
        }

        public string SearchText
        {
            get { return _searchText; }
            set
            {
                // The ordinal equality check also ends the chain when Clear sets an already empty
                // text, so P2PAccount is not updated again.
                if (string.Equals(_searchText, value, StringComparison.Ordinal))
                {
                    return;
                }

                Set(ref _searchText, value);
                // Every accepted change is also pushed into the account sub-model, keeping it in
                // step with the search box.
                P2PAccount.SetText(_searchText);
                NotifyOfPropertyChange(nameof(SearchText));
            }
        }
        #region Types

        /// <summary>
        /// Тип строки ввода
        /// </summary>
        public TextBoxValidationType PaymentType
        {
            get { return _paymentType; }
            set
            {
                if (_paymentType == value)
                    return;
                Set(ref _paymentType, value);
                // Switching input type wipes the card display and the search text, so text typed
                // for one type is never reused for another. Clear runs before the dependent
                // properties are notified.
                Clear();
                NotifyOfPropertyChange(nameof(CurrentPaymentType));
                NotifyOfPropertyChange(nameof(AppBarButtonNextVisibility));
                NotifyOfPropertyChange(nameof(PaymentType));
            }
        }

        /// <summary>
        /// Состояние AppBar кнопки
        /// </summary>
        public bool AppBarButtonNextIsEnabled
        {
            get { return _appBarButtonNextIsEnabled; }
            set
            {
                if (_appBarButtonNextIsEnabled == value)
                    return;


                _appBarButtonNextIsEnabled = value;
                NotifyOfPropertyChange(nameof(AppBarButtonNextIsEnabled));
            }
        }

        /// <summary>
        /// Видимость AppBar кнопки
        /// </summary>
        public Visibility AppBarButtonNextVisibility
        {
            get
            {
                // With account input the Next button is collapsed; AccountTransferClick runs the
                // same flow instead.
                return CurrentPaymentType == TextBoxValidationType.AccountNumber ? Visibility.Collapsed : Visibility.Visible;
            }
        }
        #endregion



        #endregion

        #region Model

        /// <summary>
        /// Модель контактов
        /// </summary>
        private P2PContactsViewModel _contacts;

        /// <summary>
        /// Модель карт
        /// </summary>
        private P2PCardViewModel _card;

        /// <summary>
        /// Модель счетов
        /// </summary>
        private P2PAccountViewModel _account;

        /// <summary>
        /// Модель контактов
        /// </summary>
        public P2PContactsViewModel P2PContacts
        {
            get { return _contacts; }
            set
            {
                if (Equals(_contacts, value))
                    return;
                _contacts = value;
                NotifyOfPropertyChange(nameof(P2PContacts));
            }
        }

        public P2PCardViewModel P2PCard
        {
            get { return _card; }
            set
            {
                if (Equals(_card, value))
                    return;
                _card = value;
                NotifyOfPropertyChange(nameof(P2PCard));
            }
        }

        /// <summary>
        /// Модель счетов
        /// </summary>
        public P2PAccountViewModel P2PAccount
        {
            get { return _account; }
            set
            {
                if (Equals(_account, value))
                    return;
                _account = value;
                NotifyOfPropertyChange(nameof(P2PAccount));
            }
        }
        #endregion

        #region Constructors

        public P2PTransferFirstStepViewModel(
            IContactsManager contactsManager,
            IP2PTransferManager p2pTransferManager,
            IPayService payService,
            IStatusMessageService statusMessageService,
            ICapabilitiesService capabilitiesService
        )
        {
            _contactsManager = contactsManager;
            _payService = payService;
            _statusMessageService = statusMessageService;
            _p2pTransferManager = p2pTransferManager;

            // The three sub-view-models are created once here and never replaced within this
            // class; capabilitiesService is only handed on to the contacts model.
            P2PContacts = new P2PContactsViewModel(contactsManager, capabilitiesService);
            P2PCard = new P2PCardViewModel();
            P2PAccount = new P2PAccountViewModel();
        }

        #endregion
        protected override void OnInitialize()
        {
            base.OnInitialize();
            // Copies the auto-transfer flag into the card model; Parameter must already be set at
            // this point.
            P2PCard.IsAutoTransfer = Parameter.IsAutoTransfer;


        }

        protected override void OnActivate()
        {
            base.OnActivate();

            // Contacts are loaded through AddTask without awaiting, so activation continues while
            // the list loads.
            AddTask(t => P2PContacts.Load(false));
            // Applies the input type requested by the caller; if it differs from the current one,
            // the setter also clears the page.
            PaymentType = Parameter.Type;
        }

        /// <summary>
        /// Очистить страницу
        /// </summary>
        private void Clear()
        {
            P2PCard.State = P2PCardState.Normal;
            P2PCard.UserName = string.Empty;
            P2PCard.UserImage = string.Empty;
            // Resetting SearchText also clears the account sub-model's text through the SearchText
            // setter.
            SearchText = string.Empty;
        }

        #region Handlers

        public void AccountTransferClick()
        {
            AppBarButtonNextClick();
        }

        /// <summary>
        /// Обработчик перевода организации по реквизитам
        /// </summary>
        public void OrganisationTransferClick()
        {
            // Each public handler calls the demo-mode check before doing anything else.
            DemoService.CheckDemoMode();
            var payParameters = new PayParameters
            {
                PaymentType = PaymentFormType.JurTransfer,
                Header = LocalizeStrings.Get("Перевод организации по реквизитам"),
                FieldPrepareParameters = {PreSelectedFromResource = Parameter.PreSelectedFromResource}
            };
            // The raw search text, without cleaning, is passed on as the organisation's account
            // number.
            payParameters.AddCustomParameter(new JurPaymentParams { AccountNumber = SearchText });
            NavigationService.NavigateToViewModel<PaymentViewModel>(payParameters);
        }

        /// <summary>
        /// Обработчик выбора контакта
        /// </summary>
        /// <param name="e"></param>
        public async void ContactSelected(ContactSelectedEventArgs e)
        {
            DemoService.CheckDemoMode();

            var contact = e.ContactItem;

            if (contact != null)
            {
                // The contact's number is normalized before it is used for the currency lookup and
                // as the transfer number.
                var shortNumber = PhoneNumberHelper.ClearPaymentPhoneNumber(contact.PhoneNumber.Number);

                var currencyTask = await AddTask(_p2pTransferManager.CardsCurrency(RurPaymentReceiverSubType.PhoneBan, shortNumber, Parameter.IsAutoTransfer));
                if (currencyTask.IsCanceled)
                    return;
                var currency = currencyTask.Result;

                // No currency for the phone means it cannot be used as a receiver, so the page
                // falls back to card input for this contact.
                if (currency == null)
                {
                    ContactFailed(contact);
                    return;
                }

                // In edit mode the phone number is written back once the currency lookup succeeds,
                // and the page returns without starting a payment.
                if (Parameter.IsEditAutoTransfer)
                {
                    Parameter.EditField.SetPhoneNumber(shortNumber);
                    NavigationService.SafeGoBack(this);
                    return;
                }

                // Auto-transfers ignore the currency; ordinary transfers pass it on as the
                // buy-amount currency.
                var parameterTask =
                    await AddTask(t => Parameter.IsAutoTransfer ? AutoTransferNext(RurPaymentReceiverSubType.PhoneBan, shortNumber, t) : TransferNext(RurPaymentReceiverSubType.PhoneBan, shortNumber, currency, t));

                if (parameterTask.IsCanceled)
                    return;
                var parameter = parameterTask.Result;


                // A failed payment start or an unsupported auto-transfer also falls back to card
                // input.
                if (parameter == null)
                {
                    ContactFailed(contact);
                    return;
                }

                NavigationService.NavigateToViewModel<PaymentViewModel>(parameter);

            }

        }

        /// <summary>
        /// Обработчик добавления контакта в избранное
        /// </summary>
        /// <param name="e"></param>
        public void ContactAddToFavorite(ContactSelectedEventArgs e)
        {
            _contactsManager.AddToFavorite(e.ContactItem);
        }

        /// <summary>
        /// Обработчик удаления контакта из избранного
        /// </summary>
        /// <param name="e"></param>
        public void ContactDeleteFromFavorite(ContactSelectedEventArgs e)
        {
            _contactsManager.DeleteFavorite(e.ContactItem);
        }

        /// <summary>
        /// Switches to card input, which clears the page if the type changes. It then shows the
        /// contact's name and image, so a card number can be entered for that person.
        /// </summary>
        private void ContactFailed(ContactItem contact)
        {
            PaymentType = TextBoxValidationType.CardNumber;
            P2PCard.State = P2PCardState.User;
            P2PCard.UserName = contact.Name;
            P2PCard.UserImage = contact.ImageUrl;
        }

        #endregion

        /// <summary>
        /// Обработчик кнопки далее
        /// </summary>
        public async void AppBarButtonNextClick()
        {
            DemoService.CheckDemoMode();

            // Nothing happens for empty input.
            if (string.IsNullOrEmpty(SearchText))
            {
                return;
            }

            if (CurrentPaymentType == TextBoxValidationType.PhoneNumber)
            {
                // Uses the first loaded contact whose number contains the typed text; for example,
                // "9161234567" matches "+79161234567". If there is no match, or contacts are not
                // loaded yet, a temporary contact is built from the text. ContactSelected is not
                // awaited.
                var contact = P2PContacts.Contacts?.FirstOrDefault(c => c.PhoneNumber.Number.Contains(SearchText))
                    ?? new ContactItem() { Name = PhoneNumberHelper.Formated(SearchText), PhoneNumber = new PhoneItem() { Number = SearchText } };
                ContactSelected(new ContactSelectedEventArgs(contact));
                return;
            }

            var shortNumber = string.Empty;

            Currency currency = null;

            RurPaymentReceiverSubType receiverType;
            switch (CurrentPaymentType)
            {
                case TextBoxValidationType.CardNumber:
                    // A card needs a remote lookup to decide between our own card and a foreign
                    // card, and to find its currency.
                    shortNumber = CardNumberHelper.Clear(SearchText);
                    var paymentReceiverType = await AddTask(t => GetReceiverType(shortNumber, t));
                    if (paymentReceiverType.IsCanceled)
                        return;
                    receiverType = paymentReceiverType.Result.Item1;
                    currency = paymentReceiverType.Result.Item2;
                    break;
                case TextBoxValidationType.AccountNumber:
                    // Account numbers need no lookup; the currency stays null.
                    shortNumber = AccountNumberHelper.Clear(SearchText);
                    receiverType = RurPaymentReceiverSubType.Account;
                    break;
                default:
                    // Any remaining type, such as Auto with AutoType still Auto, is rejected.
                    throw new ArgumentOutOfRangeException(nameof(CurrentPaymentType), CurrentPaymentType, "CurrentPaymentType not valid");
            }

            // GetReceiverType returns None on cancellation or when no card is found, and in the
            // second case it has already shown a message.
            if (receiverType == RurPaymentReceiverSubType.None)
                return;
            var modelTask =
                await AddTask(t => Parameter.IsAutoTransfer ? AutoTransferNext(receiverType, shortNumber, t) : TransferNext(receiverType, shortNumber, currency, t));

            if (modelTask.IsCanceled)
                return;
            var resultModel = modelTask.Result;

            // A null model comes from a failed or canceled payment start, a receiver type refused
            // for auto-transfer, or an edit-mode write-back.
            if (resultModel == null)
            {
                // In edit mode an accepted receiver has already been written back, so return to
                // the previous page.
                if (Parameter.IsAutoTransfer && Parameter.IsEditAutoTransfer && (receiverType == RurPaymentReceiverSubType.Card || receiverType == RurPaymentReceiverSubType.PhoneBan))
                {
                    NavigationService.SafeGoBack(this);
                    return;
                }
                _statusMessageService.SetDataToShow(LocalizeStrings.Get("Во время выполнения операции произошла ошибка."));
                return;
            }
            // Account and loan receivers continue on the account transfer page; every other type
            // goes to the generic payment form.
            switch (receiverType)
            {
                case RurPaymentReceiverSubType.Account:
                case RurPaymentReceiverSubType.ClientLoan:
                    NavigationService.NavigateToViewModel<P2PTransferAccountViewModel>(resultModel);
                    break;
                default:
                    NavigationService.NavigateToViewModel<PaymentViewModel>(resultModel);
                    break;
            }
            // Resets the card display after navigation so the page is clean when the user comes
            // back.
            P2PCard.State = P2PCardState.Normal;
        }

        /// <summary>
        /// Получение типа получателя по номеру карты
        /// </summary>
        /// <param name="number"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        private async Task<Tuple<RurPaymentReceiverSubType, Currency>> GetReceiverType(string number, CancellationToken token)
        {
            // When the transfer is not marked as ours, every card is treated as a foreign card
            // client, with no remote call.
            if (!Parameter.IsOurTransfer)
            {
                return Tuple.Create(RurPaymentReceiverSubType.ForeignCardClient, Currency.Empty);
            }

            var isOur = await _p2pTransferManager.CardBankIssuuer(number);


            // Cancellation is checked after each remote call; None makes the caller stop silently.
            if (token.IsCancellationRequested) { return Tuple.Create(RurPaymentReceiverSubType.None, Currency.Empty); }

            if (!isOur)
            {
                return Tuple.Create(RurPaymentReceiverSubType.ForeignCardClient, Currency.Empty);
            }

            // The card belongs to our bank; its currency is looked up, and null means no card was
            // found for this number.
            var currency = await _p2pTransferManager.CardsCurrency(RurPaymentReceiverSubType.Card, number, Parameter.IsAutoTransfer);

            if (token.IsCancellationRequested) { return Tuple.Create(RurPaymentReceiverSubType.None, Currency.Empty); }

            if (currency != null)
            {
                return Tuple.Create(RurPaymentReceiverSubType.Card, currency);
            }

            _statusMessageService.SetDataToShow($"{LocalizeStrings.Get("Не найдено карты по запрошенному номеру:")} {number}");

            return Tuple.Create(RurPaymentReceiverSubType.None, Currency.Empty);
        }

        /// <summary>
        ///  Получение параметров для перевода на карту или счет
        /// </summary>
        /// <param name="type"> тип </param>
        /// <param name="number"> номер карты/счета </param>
        /// <param name="currency"></param>
        /// <param name="token"></param>
        /// <returns> параметры для перевода </returns>
        private async Task<PayParameters> TransferNext(RurPaymentReceiverSubType type, string number, Currency currency, CancellationToken token)
        {
            // The public key is required by default. Only phone and card receivers turn it off, so
            // foreign cards and accounts keep it required.
            var header = string.Empty;
            var publicKeyRequired = true;
            switch (type)
            {
                case RurPaymentReceiverSubType.PhoneBan:
                    header = LocalizeStrings.Get("ПЕРЕВОД ПО НОМЕРУ ТЕЛЕФОНА");
                    publicKeyRequired = false;
                    break;
                case RurPaymentReceiverSubType.Card:
                    header = LocalizeStrings.Get("ПЕРЕВОД ПО НОМЕРУ КАРТЫ");
                    publicKeyRequired = false;
                    break;
                case RurPaymentReceiverSubType.ForeignCardClient:
                case RurPaymentReceiverSubType.ForeignCardJuridical:
                    header = LocalizeStrings.Get("ПЕРЕВОД ПО НОМЕРУ КАРТЫ");
                    break;
                case RurPaymentReceiverSubType.Account:
                case RurPaymentReceiverSubType.ClientLoan:
                    header = LocalizeStrings.Get("ПЕРЕВОД ПО НОМЕРУ СЧЕТА");
                    break;
                default:
                    header = LocalizeStrings.Get("ПЕРЕВОД");
                    break;
            }
            // For example, an account typed with spaces is sent as digits only, while bullet signs
            // are kept.
            var correctNumber = _cardAccountNumbeRegex.Replace(number, "");

            var paraparameters = new PayParameters
            {
                PaymentType = PaymentFormType.Rurpayment,
                Header = header,
                FieldPrepareParameters = { PreSelectedFromResource = Parameter.PreSelectedFromResource }
            };
            paraparameters.AddCustomParameter(new RurPaymentParams
            {
                Type = type,
                Number = correctNumber,
                IsPublicKeyRequired = publicKeyRequired,
                BuyAmountCurrency = currency
            });
            // The payment is started here, and the parameters are returned only if that step
            // succeeds and was not canceled.
            var step = await _payService.Start(paraparameters, token);
            if (token.IsCancellationRequested || !step.IsSuccess)
            {
                return null;
            }

            // Marks the parameters with the Continue action before they are handed to the next
            // page.
            paraparameters.Action = PayAction.Continue;

            return paraparameters;
        }

        private async Task<PayParameters> AutoTransferNext(RurPaymentReceiverSubType type, string number, CancellationToken token)
        {
            // Only phone and card receivers can be used for auto-transfers; any other type shows a
            // message and returns null.
            switch (type)
            {
                case RurPaymentReceiverSubType.PhoneBan:
                case RurPaymentReceiverSubType.Card:
                    break;
                default:
                    _statusMessageService.SetDataToShow("Вы не можете подключить автоперевод на данную карту");
                    return null;
            }


            // In edit mode the number goes into the edited field instead of starting a payment.
            // The null return tells AppBarButtonNextClick to go back rather than report an error.
            if (Parameter.IsEditAutoTransfer)
            {
                
                if (type == RurPaymentReceiverSubType.PhoneBan)
                    Parameter.EditField.SetPhoneNumber(number);
                else
                    Parameter.EditField.SetCardNumber(number);
                return null;
            }

            // A new auto-transfer form wraps an ordinary ruble payment to the chosen phone or card
            // number.
            var paraparameters = new PayParameters
            {
                PaymentType = PaymentFormType.AutoTransferCreate,
                Header = LocalizeStrings.Get("ПОДКЛЮЧЕНИЕ АВТОПЕРЕВОДА")
            };
            paraparameters.AddCustomParameter(new AutoPaymentParams
            {
                Type = PaymentFormType.Rurpayment,
                TransferType = type,
                TransferNumber = number
            });
            var step = await _payService.Start(paraparameters, token);
            if (token.IsCancellationRequested || !step.IsSuccess)
            {
                return null;
            }

            paraparameters.Action = PayAction.Continue;

            return paraparameters;
        }
    }
}
