using System.Collections.Generic;
using System.Threading.Tasks;
using Jaltario.Common.Extensions;
using Jaltario.Common.Interfaces;
using Jaltario.Payments.Models;
using Jaltario.RequestManagers.Erib;
using Jaltario.RequestManagers.Erib.Data.Requests;

namespace Jaltario.DepositOpening
{
    public class PromoCodeManager : IPromoCodeManager
    {
        private readonly IEribRequestManager _eribRequestManager;
        private readonly IStatusMessageService _statusMessageService;

        public PromoCodeManager(IEribRequestManager eribRequestManager, IStatusMessageService statusMessageService)
        {
            _eribRequestManager = eribRequestManager;
            _statusMessageService = statusMessageService;
        }

        /// <summary>
        /// On failure an error is shown, but whatever promocode the response holds is still
        /// returned, possibly null.
        /// </summary>
        public async Task<PromoCode> ActivatePromoCode(string code)
        {
            var response = await _eribRequestManager.Send<PromoCodeActivationResponse>(new PromoCodeActivationRequest(code));
            if (response.IsFailed)
                _statusMessageService.ShowStateErrorMessage(response);

            return response.promocode;
        }

        public async Task<List<ActivePromoCode>> GetListActivePromoCode()
        {
            var response = await _eribRequestManager.Send<ActivePromoCodeListResponse>(new ActivePromoCodeListRequest());
            // A failed response with code "200" still counts as success and returns its list,
            // which may be null.
            if ((!response.IsFailed && response.PromoCodeList != null) || (response.IsFailed && response.Code == "200"))
                return response.PromoCodeList;

            _statusMessageService.ShowStateErrorMessage(response);

            return new List<ActivePromoCode>();
        }
    }
}
