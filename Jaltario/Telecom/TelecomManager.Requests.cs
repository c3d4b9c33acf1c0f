/*
 * Requests the user's phone list and their minute balances, keeping each response in a field.
 * Later calls return the stored result without a new request.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jaltario.Common.Utils;
using Jaltario.Core.Interfaces;

namespace Jaltario.Telecom
{
    public partial class TelecomManager : ITelecomManager, ICleanable
    {
        #region ITelecomManager

        /// <summary>
        /// Запрос на список телефонов
        /// </summary>
        public async Task<List<TelecomPhone>> GetListNumbers()
        {
            // A stored response with a non-null list short-circuits the request.
            if (_phoneListResponse?.DaldaRexPhonesList != null)
                return _phoneListResponse.DaldaRexPhonesList.Phones;
            var response = await _requestManager.GetListDaldaRexPhones();
            _phoneListResponse = response;
            // The list is also kept in _telecomPhoneList, apart from the response.
            _telecomPhoneList = response?.DaldaRexPhonesList;
            return _phoneListResponse?.DaldaRexPhonesList?.Phones;
        }

        /// <summary>
        /// Запрос остатков минут
        /// </summary>
        public async Task<List<TelecomBalance>> GetTelecomBalanceRequest(TelecomPhone[] telecomPhoneList)
        {
            // A stored balance response is returned as-is, whatever phones are passed in, even
            // when its list is empty.
            if (_balanceResponse != null)
                return _balanceResponse.Balance;
            // Only the EncryptPhoneNumber value of each phone is sent.
            var phone = telecomPhoneList.ToList().Select(telecomPhone => telecomPhone.EncryptPhoneNumber).ToList();
            var response = await _requestManager.GetClientBalance(phone);
            _balanceResponse = response;
            // A fresh empty balance list is returned as null.
            return _balanceResponse?.Balance?.Count == 0 ? null : _balanceResponse?.Balance;
        }
        #endregion
    }
}
