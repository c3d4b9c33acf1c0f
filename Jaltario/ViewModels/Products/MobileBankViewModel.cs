/*
 * Shows mobile-banking phone numbers grouped by card in a popup and lets the user switch a
 * number's tariff. On initialization Load fetches products and card phone info, then builds one
 * flat Items list in which each card that has numbers is followed by its numbers and a cost entry.
 * A null CardId shows every card; otherwise only the matching card is shown. The click handlers
 * show info dialogs or ask for confirmation, and ChangeTarif then sends the change through AddTask
 * and reports a failure. A canceled load or an empty result navigates back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using Jaltario.Common;
using Jaltario.Common.Configuration;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Core.Extensions;
using Jaltario.Core.Interfaces;
using Jaltario.MobileBank;
using Jaltario.ViewModels.Infrastructure;
using Jaltario.Common.Utils;

namespace Jaltario.ViewModels.Products
{
    /// <summary>
    /// Модель представления для отображения детальной информации набора карт.
    /// </summary>
    public class MobileBankViewModel : PopupLoadingViewModel
    {
        private readonly IProductsManager _productsManager;
        private readonly IMobileBankManager _mobileBankManager;
        private readonly IMessageDialogService _messageDialogService;
        private readonly IStatusMessageService _statusMessageService;
        private readonly IAppConfigurations _appConfigurations;

        public MobileBankViewModel(IProductsManager productsManager, IMobileBankManager mobileBankManager, IMessageDialogService messageDialogService, IStatusMessageService statusMessageService, IAppConfigurations appConfigurations)
        {
            _productsManager = productsManager;
            _mobileBankManager = mobileBankManager;
            _messageDialogService = messageDialogService;
            _statusMessageService = statusMessageService;
            _appConfigurations = appConfigurations;
        }

        private string _cardId;

        /// <summary>
        /// Null selects all cards. The ordinal comparison skips the change notification when the
        /// same id is set again.
        /// </summary>
        public string CardId
        {
            get { return _cardId; }
            set
            {
                if (string.Equals(_cardId, value, StringComparison.Ordinal))
                    return;

                _cardId = value;
                NotifyOfPropertyChange(() => CardId);
            }
        }

        private List<object> _items;

        /// <summary>
        /// Holds mixed entries (cards, phone number items, cost values). List equality is by
        /// reference, so only assigning a new list instance raises the notification; changing the
        /// current list in place does not.
        /// </summary>
        public List<object> Items
        {
            get { return _items; }
            set
            {
                if (object.Equals(_items, value))
                    return;

                _items = value;
                NotifyOfPropertyChange(() => Items);
            }
        }

        protected override async void OnInitialize()
        {
            base.OnInitialize();

            // Load runs through AddTask, and the returned object reports cancellation. A canceled
            // load closes the popup instead of showing partial data.
            var result = await AddTask(Load());

            if (result.IsCanceled)
            {
                NavigationService.SafeGoBack(this);
            }
        }

        private async Task<bool> Load()
        {
            // подгружаем продукты
            var products = await _productsManager.GetProductsAsync();
            // подгружаем доп. информацию по карте (телефоны)
            await _mobileBankManager.LoadCardInfoAsync(CardId == null);

            // формируем объект для отображения
            var cards = _productsManager.GetCards()
                .Where(x => CardId == null || x.Id == CardId);

            var items = new List<object>();
            foreach (var card in cards)
            {
                var numbers = _mobileBankManager.GetNumbers(card.Id);
                // A card with no numbers gets no entry at all, not even its header.
                if (numbers.IsEmpty())
                {
                    continue;
                }

                items.Add(card);
                items.AddRange(numbers);
                // Cost comes from the first number only. A card with two numbers adds four
                // entries: the card, both numbers, then that cost.
                items.Add(numbers.First().Cost);
            }

            // When nothing was found, the status message is shown and navigation goes back, but
            // Items is still assigned and the method still returns true.
            if (items.IsEmpty())
            {
                await _statusMessageService.SetDataToShowAsync(LocalizeStrings.Get("Сервисы недоступны. Пожалуйста, повторите операцию через некоторое время"));
                NavigationService.SafeGoBack(this);
            }

            Items = items;

            AnalyticsManager.WithParam("IsAllCards", CardId == null).SendEvent("MobileBank Show");

            return true;
        }

        /// <summary>
        /// The cost string is placed into the localized tariff message format.
        /// </summary>
        public void InfoButtonOnClick(string cost)
        {
            AnalyticsManager.SendEvent("MobileBank Info Show");

            _messageDialogService.ShowMessage(
                string.Format(LocalizeStrings.Get("MobileBankTarifInfoMessage"), cost),
                LocalizeStrings.Get("Услуга «Мобильный банк»"),
                LocalizeStrings.Get("Закрыть"));
        }

        public async void NumberOnClick(PhoneNumberItem item)
        {
            // Only numbers whose menu action is disabled are handled here: they get a "request in
            // processing" notice. Enabled numbers do nothing in this handler.
            if (!item.MenuActionIsEnabled)
            {
                await _messageDialogService.ShowMessage(
                    LocalizeStrings.Get("Обработка запроса может занять несколько минут, по результатам вам будет отправлено уведомление"),
                    LocalizeStrings.Get("Запрос в обработке"),
                    LocalizeStrings.Get("Закрыть"));

                return;
            }
        }

        public async void ChangeTarifOnClick(PhoneNumberItem item)
        {
            if (item.State == PhoneNumberState.Pending)
            {
                return;
            }

            // When the configuration does not allow disabling, a linked number only gets
            // instructions and no tariff change is offered.
            if (item.IsLinked && !_appConfigurations.MobileBankDisabling)
            {
                AnalyticsManager.SendEvent("MobileBank HowToDisable Show");

                await _messageDialogService.ShowMessage(
                    LocalizeStrings.Get("MobileBankHowToDisableInfoMessage"),
                    LocalizeStrings.Get("Как отключить уведомления?"),
                    LocalizeStrings.Get("Закрыть"));

                return;
            }

            // Linked numbers move to Economy (disabling), and unlinked numbers move to Optimal
            // (enabling).
            var tarif = item.IsLinked ? Tarif.Economy : Tarif.Optimal;
            var message = item.IsLinked
                ? LocalizeStrings.Get("MobileBankDisableInfoMessage")
                : string.Format(LocalizeStrings.Get("MobileBankEnableInfoMessage"), item.Cost);
            var title = item.IsLinked
                ? LocalizeStrings.Get("Отключение уведомлений по номеру")
                : LocalizeStrings.Get("Подключение уведомлений по номеру");

            // The G format writes the enum name, giving for example "MobileBank ChangeToEconomy
            // Click".
            AnalyticsManager.SendEvent(string.Format("MobileBank ChangeTo{0:G} Click", tarif));

            var result = await _messageDialogService.ShowDialog(
                message,
                string.Format("{0} {1}", title, item.PhoneNumber),
                item.ActionText,
                LocalizeStrings.Get("Закрыть"));

            // Only a Yes answer goes ahead. ChangeTarif is async void, so this handler does not
            // wait for it to finish.
            if (result == DialogResult.Yes)
            {
                ChangeTarif(item, tarif);
            }
        }

        private async void ChangeTarif(PhoneNumberItem item, Tarif tarif)
        {
            AnalyticsManager.SendEvent(string.Format("MobileBank ChangeTo{0:G} Accept Click", tarif));
            // Sends OriginalPhoneNumber rather than the displayed PhoneNumber. A canceled task
            // ends the method without showing any message.
            var taskChangingTarif = await AddTask(_mobileBankManager.ChangeTarif(item.CardId, item.OriginalPhoneNumber, tarif));
            if (taskChangingTarif.IsCanceled)
                return;

            // A false result is shown as an error that includes the lowercased action text.
            if (!taskChangingTarif.Result)
            {
                await _messageDialogService.ShowMessage(
                    LocalizeStrings.Get(string.Format("Не удалось {0} пакет «Полный». Попробуйте позднее.", item.ActionText.ToLower())),
                    LocalizeStrings.Get("Ошибка!"),
                    LocalizeStrings.Get("Закрыть"));
            }
            else
                AnalyticsManager.SendEvent(string.Format("MobileBank ChangeTo{0:G} Completed", tarif));
        }
    }
}
