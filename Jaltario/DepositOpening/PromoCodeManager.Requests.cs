/*
 * Wraps two promo-code requests to the Erib request manager: activating a code and listing the
 * active codes. Each returns null when no response arrives; otherwise it hands the response status
 * to the status message service before returning the payload.
 */
namespace Jaltario.DepositOpening
{
    using Payments.Models;
    using Jaltario.RequestManagers.Eribs;
    using Jaltario.RequestManagers.Eribs.Payments.Model.Payments;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    public partial class PromoCodeManager : IPromoCodeManager
	{
        public async Task<PromoCode> ActivatePromoCode(string code)
        {

            var response = await _eribRequestManager.ActivatePromoCode(code);

            if (response == null)
            {
                return null;
            }
            _statusMessageService.SetDataToShow(response.Status);

            return response.PromoCode;
        }

        public async Task<List<ActivePromoCode>> GetActivePromoCodesList()
        {
            var response = await _eribRequestManager.ListPromoCode();
            if (response == null)
            {
                return null;
            }
            _statusMessageService.SetDataToShow(response.Status);

            // ToList copies the active codes into a new List, so callers do not hold the
            // response's own collection.
            return response.ActivePromoCode.ToList<ActivePromoCode>();
        }
	}
}
