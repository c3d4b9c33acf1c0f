/*
 * Fetches the phone list, and the balances for those phones, through the request manager. The last
 * responses are kept in fields so later calls can answer without a new request. GetPhoneList fills
 * the cached list that GetRecommendedSumToRefill and GetProviderId read, so those return null
 * until it has run. Clean drops every cached response for NewAccount and higher states.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jaltario.Common.Models;
using Jaltario.Core.Interfaces;

namespace Jaltario.Telecom
{
    public partial class TelecomManager : ITelecomManager, ICleanable
    {
        private readonly ITelecomRequestManager _requestManager;

        public TelecomManager(ITelecomRequestManager requestManager)
        {
            _requestManager = requestManager;
        }

        private const string DefaultRecommendedSum = "150";

        private TelecomPhoneListResponse _phoneListResponse;

        private DaldaRexPhonesList _telecomPhoneList;

        private TelecomClientBalanceResponse _balanceResponse;

        public async Task<List<TelecomBalance>> GetBalanceInfo(List<TelecomPhone> telecomPhoneList)
        {
            var encryptedPhones =
                telecomPhoneList.Select(telecomPhone => telecomPhone.EncryptPhoneNumber).ToList();

            var response = await _requestManager.GetClientBalance(encryptedPhones);
            // A null response keeps the previous cached balances, so a failed refresh returns the
            // last known data rather than null.
            if (response != null)
                _balanceResponse = response;
            return _balanceResponse?.Balance;
        }

        public async Task<List<TelecomPhone>> GetPhoneList()
        {
            // Unlike the balance call, a null response here overwrites the cache, after which the
            // recommended sum and the provider id read null.
            _phoneListResponse = await _requestManager.GetListDaldaRexPhones();
            _telecomPhoneList = _phoneListResponse?.DaldaRexPhonesList;
            return _telecomPhoneList?.Phones;
        }

        public string GetRecommendedSumToRefill()
        {
            if(_telecomPhoneList == null)
                return null;

            // A null or "0" value falls back to "150", while any other server value, such as
            // "300", is passed through unchanged.
            return _telecomPhoneList.RecommendedSum == null || _telecomPhoneList.RecommendedSum == "0" ? DefaultRecommendedSum : _telecomPhoneList.RecommendedSum;
        }

        public string GetProviderId()
        {
            return _telecomPhoneList?.DaldaRexProviderID;
        }

        public void Clean(CleaningState state)
        {
            // States below NewAccount keep the cache. The comparison relies on the enum's numeric
            // order.
            if (state >= CleaningState.NewAccount)
            {
                _balanceResponse = null;
                _phoneListResponse = null;
                _telecomPhoneList = null;
            }
        }
    }
}
