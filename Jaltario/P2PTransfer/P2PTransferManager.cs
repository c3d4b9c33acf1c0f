/*
 * Serves the lookups used by person-to-person transfers: a cached bank dictionary, a card-issuer
 * check and a currency lookup for a card or phone receiver. Each lookup calls _eribRequestManager.
 * The dictionary and currency lookups pass the response status to _statusMessageService for
 * display. The dictionary is kept in _banksDictionary, and _getBanksDictionarySyncLock makes
 * concurrent callers take turns, so a caller that waits finds the list an earlier caller has
 * already filled.
 */
using Jaltario.Common.Enums;
using Jaltario.Payments;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using Jaltario.Core.Extensions;
using Jaltario.Common.Utils;
using Jaltario.Common.Extensions;
using Jaltario.Core.Interfaces;
using Jaltario.RequestManagers.Erib;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Models;

namespace Jaltario.P2PTransfer
{
    public partial class P2PTransferManager : IP2PTransferManager, ICleanable
    {
        public async Task<List<BankDict>> GetBanksDictionaryAsync()
        {
            try
            {
                // Only one caller at a time checks and fills the cache; the others wait here until
                // Release in the finally block.
                await _getBanksDictionarySyncLock.WaitAsync();
                // An empty list counts as not cached, so a dictionary fetched as empty is
                // requested again on the next call.
                if (_banksDictionary?.Count > 0)
                {
                    return _banksDictionary;
                }

                var response = await _eribRequestManager.BanksDictionary();
                _statusMessageService.SetDataToShow(response.Status);
                // If BanksList is null and the status is not Success, _banksDictionary keeps its
                // previous value, so the caller can get null back.
                if (response.BanksList != null)
                {
                    _banksDictionary = response.BanksList.ToList();
                }
                else if (response.Status.Code == StatusCode.Success)
                {
                    _banksDictionary = new List<BankDict>();
                }
                return _banksDictionary;
            }
            finally
            {
                _getBanksDictionarySyncLock.Release();
            }
        }

        /// <summary>
        /// Returns the response's ZentaniaIsIssuer flag for the given card number.
        /// </summary>
        public async Task<bool> CardBankIssuuer(string number)
        {
            var response = await _eribRequestManager.CardBankIssuuer(number);
            // An unset flag in the response is read as false.
            return response.ZentaniaIsIssuer ?? false;
        }

        public async Task<Currency> CardsCurrency(RurPaymentReceiverSubType type, string number, bool isAutoTransfer)
        {
            // The ourPhone subtype is looked up by phone number; every other subtype is looked up
            // by card number.
            var cardKind = type == RurPaymentReceiverSubType.ourPhone ?  CardsCurrencyFieldType.phoneNumber : CardsCurrencyFieldType.cardNumber;
            var response = await _eribRequestManager.CardsCurrency(cardKind, number);
            // A null response returns null before any status is shown.
            if (response == null)
            {
                return null;
            }

            _statusMessageService.SetDataToShow(response.Status);

            // When a phone lookup fails and the server sent no message, a local message is shown
            // so the user still sees a reason; isAutoTransfer chooses between the two texts.
            if (type == RurPaymentReceiverSubType.ourPhone && response.Status.Code != StatusCode.Success && response.Status.AllMessages.IsEmpty())
            {
                var error = isAutoTransfer ? "Данный номер телефона не привязан к карте Сбербанка. Проверьте введенный номер или переведите деньги по номеру карты." : "Данный номер телефона не привязан к карте Сбербанка. Проверьте введенный номер или переведите деньги по номеру карты или счета.";
                _statusMessageService.SetDataToShow(LocalizeStrings.Get(error));
            }

            // A currency counts only if both the card number and the currency code are present; a
            // Success status with an empty CardNumber still returns null.
            if (string.IsNullOrEmpty(response.CardNumber) || string.IsNullOrEmpty(response.Currency?.Code))
            {
                return null;
            }
            return response.Currency;
        }
    }
}
