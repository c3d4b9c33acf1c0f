/*
 * Turns the card records from the server into display items and keeps them per card id. GetHint
 * and GetSerivceStatus both read through GetNumbers, so a card the dictionary doesn't hold behaves
 * everywhere as a card without numbers. Clean empties the dictionary and clears _isLoaded, so
 * nothing is shown again until the numbers are loaded anew. ChangeTarif converts the tariff to its
 * wire string before handing it to UpdatePhoneInfo.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Jaltario.Common.Utils;
using Jaltario.Core.Interfaces;

namespace Jaltario.MobileBank
{
    /// <summary>
    /// The phone numbers of each card, loaded once per session, and what the screen shows of them.
    /// </summary>
    public partial class MobileBankManager
    {
        private readonly IMobileBankRequestManager _mobileBankRequestManager;
        private readonly SemaphoreSlim _loadCardInfoSyncLock = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Keyed by payment card id; each list holds the display items built by PrepareNumbersList.
        /// </summary>
        private readonly Dictionary<string, List<PhoneNumberItem>> _cardPhoneNumbersDictionary = new Dictionary<string, List<PhoneNumberItem>>();
        private bool _isLoaded;

        public MobileBankManager(IMobileBankRequestManager mobileBankRequestManager)
        {
            _mobileBankRequestManager = mobileBankRequestManager;
        }

        /// <summary>
        /// The numbers of a card; empty when the card has none or nothing is loaded.
        /// </summary>
        public List<PhoneNumberItem> GetNumbers(string cardId)
        {
            List<PhoneNumberItem> numbers;
            // A null id or an unknown card gives a fresh empty list. A known card gives the stored
            // list itself, so a caller that changes it changes the cache.
            return cardId != null && _cardPhoneNumbersDictionary.TryGetValue(cardId, out numbers) ? numbers : new List<PhoneNumberItem>();
        }

        /// <summary>
        /// The numbers of a card for display, e.g. "+7 (916) 123-45-67"; null without numbers.
        /// </summary>
        public string GetHint(string cardId)
        {
            var numbers = GetNumbers(cardId);
            return numbers.Count == 0 ? null : string.Join(", ", numbers.Select(x => x.PhoneNumber));
        }

        /// <summary>
        /// The full package when any number of the card has it, else the simple one; null without
        /// numbers.
        /// </summary>
        public string GetSerivceStatus(string cardId)
        {
            var numbers = GetNumbers(cardId);
            if (numbers.Count == 0)
            {
                return null;
            }

            // One linked number is enough: with three numbers of which only the second is linked,
            // the full package label is returned.
            return numbers.Any(x => x.IsLinked) ? LocalizeStrings.Get("Пакет «Полный»") : LocalizeStrings.Get("Пакет «Экономный»");
        }

        public Task<bool> ChangeTarif(string cardId, string phoneNumber, Tarif tarif)
        {
            // The EnumMember value is used when the member carries one, else the plain enum name.
            // The tariff must be a declared member, since GetField looks it up by ToString().
            var member = typeof(Tarif).GetField(tarif.ToString()).GetCustomAttribute<EnumMemberAttribute>();
            return UpdatePhoneInfo(cardId, phoneNumber, member?.Value ?? tarif.ToString());
        }

        private List<PhoneNumberItem> PrepareNumbersList(PaymentCardInfo paymentCardInfo)
        {
            // A null Phones list counts as empty, and entries with a null or empty number are
            // dropped, so every item has a number to format.
            return (paymentCardInfo.Phones ?? new List<PhoneInfo>())
                .Where(x => !string.IsNullOrEmpty(x.PhoneNumber))
                .Select(x =>
                {
                    var isLinked = x.Tarif == Tarif.Full;
                    return new PhoneNumberItem
                    {
                        CardId = paymentCardInfo.PaymentCardId,
                        OriginalPhoneNumber = x.PhoneNumber,
                        PhoneNumber = PhoneNumberHelper.Formated(x.PhoneNumber),
                        IsLinked = isLinked,
                        State = x.Pending ? PhoneNumberState.Dispatched : isLinked ? PhoneNumberState.Linked : PhoneNumberState.AvailableToLink,
                        StateString = x.Pending
                            ? LocalizeStrings.Get("Заявка в обработке")
                            : isLinked ? LocalizeStrings.Get("Пакет «Полный»") : LocalizeStrings.Get("Пакет «Экономный»"),
                        Cost = paymentCardInfo.Cost,
                        ActionText = isLinked ? LocalizeStrings.Get("Отключить") : LocalizeStrings.Get("Подключить"),
                        MenuActionIsEnabled = !x.Pending
                    };
                })
                .ToList();
        }

        public void Clean(CleaningState state)
        {
            _isLoaded = false;
            _cardPhoneNumbersDictionary.Clear();
        }
    }
}
