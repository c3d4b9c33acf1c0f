/*
 * Loads, caches and updates the phone numbers linked to each payment card for the mobile bank
 * service. LoadCardInfoAsync fetches the server's phone list once, or again when forced. It builds
 * a number list per card and stores the non-empty ones in a shared dictionary keyed by card id.
 * UpdatePhoneInfo sends a change for one number and, on success, marks the cached entry as
 * pending, so it depends on LoadCardInfoAsync having filled that dictionary first.
 */
using Jaltario.Common.Models;
using Jaltario.Common.Requests;
using Jaltario.Core.Constants;
using Jaltario.Core.Extensions;
using Jaltario.Core.Interfaces;
using Jaltario.Core.Services;
using Jaltario.Requests.Erib;
using Jaltario.Requests.Ufs.Exceptions;
using Jaltario.RequestManagers.Ufs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Jaltario.MobileBank
{
    using Jaltario.Common.Extensions;
    using Jaltario.Common.Utils;
    using Jaltario.Core.Parsers;
    using Jaltario.Requests;

    public partial class MobileBankManager : IMobileBankManager, ICleanable
    {
        public async Task LoadCardInfoAsync(Boolean isMustUpdate = false)
        {
            // The loaded flag is read before the lock is taken, so two callers arriving together
            // may both run the load, one after the other.
            if (isMustUpdate || !_isLoaded)
            {
                try
                {
                    await _loadCardInfoSyncLock.WaitAsync();

                    UfsContainer<ListResponse> response = await _mobileBankRequestManager.GetPhoneList();
                    List<PaymentCardInfo> paymentCardInfos = response?.Body?.PaymentCards?.PaymentCardInfo;

                    // A missing body leaves the flag unset, so the next unforced call tries again;
                    // the finally block still releases the lock.
                    if (paymentCardInfos == null)
                    {
                        return;
                    }

                    _isLoaded = true;

                    foreach (PaymentCardInfo paymentCardInfo in paymentCardInfos)
                    {
                        List<PhoneNumberItem> numbersList = PrepareNumbersList(paymentCardInfo);

                        // A card whose list comes back empty is skipped and keeps any list stored
                        // by an earlier load.
                        if (!numbersList.IsEmpty())
                        {
                            _cardPhoneNumbersDictionary[paymentCardInfo.PaymentCardId] = numbersList;
                        }
                    }
                }
                catch (ServiceUnavailableUfsException) { }
                finally
                {
                    _loadCardInfoSyncLock.Release();
                }
            }
        }

        public async Task<Boolean> UpdatePhoneInfo(String cardId, String phoneNumber, String tarif)
        {
            long cardIdLong;
            if (!(long.TryParse(cardId, out cardIdLong)))
            {
                return false;
            }

            UfsContainer<UpdateResponse> response = await _mobileBankRequestManager.UpdatePhoneInfo(
                cardIdLong,
                phoneNumber,
                tarif
            );

            // Only a successful container with status code 0 counts; any other outcome returns
            // false and leaves the cache untouched.
            if (response?.Success != true || response.Body?.Status?.Code != 0)
            {
                return false;
            }

            if (_cardPhoneNumbersDictionary.ContainsKey(cardId))
            {
                // First throws if the cached list for this card does not hold this phone number. The screen
                // passes the number as the server wrote it, not as it is shown.
                PhoneNumberItem phoneNumberItem = _cardPhoneNumbersDictionary[cardId].First(v => v.OriginalPhoneNumber == phoneNumber);
                phoneNumberItem.State = PhoneNumberState.Dispatched;
                phoneNumberItem.StateString = LocalizeStrings.Get("Заявка в обработке");
                phoneNumberItem.MenuActionIsEnabled = false;
            }

            return true;
        }
    }
}
