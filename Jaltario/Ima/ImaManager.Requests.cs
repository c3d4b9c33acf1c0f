/*
 * Fetches IMA opening data from the Erib request manager. Product types are cached in
 * _imaOpeningTypes behind _getImaTypesSyncLock, so concurrent callers wait for each other and,
 * once a response succeeds, no further request is made. Offices are fetched fresh on each call for
 * a parent sync key. Both methods pass the response status to the status message service.
 */
namespace Jaltario.Ima
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Jaltario.Interfaces.Common;
    using Jaltario.RequestManagers.Eribs;
    using Jaltario.Common.Models;
    using Jaltario.Interfaces.Ima.ImaOpening;
    using Jaltario.Core.Extensions;
    using Jaltario.Core.Interfaces;
    using PayModles = Jaltario.Payments.Models;

    public partial class ImaManager : IImaManager, IDisposable, ICleanable
	{
        public async Task<List<Jaltario.Common.Models.ImaProduct>> GetImaOpeningTypesAsync()
        {
            try
            {
                await _getImaTypesSyncLock.WaitAsync();

                // Later callers get the same cached list instance, not a copy.
                if (_imaOpeningTypes != null)
                {
                    return _imaOpeningTypes;
                }

                var result = await _eribRequestManager.IMAOpeningClaimGetProducts();
				var response = result;
                _statusMessageService.SetDataToShow(response.Status);

                // A non-zero status or a missing list leaves the cache unset, so null is returned
                // and the next call asks the server again.
                if (response.Status.Code == 0 && response.ImaProductList != null)
                {
                    foreach (var type in response.ImaProductList)
                    {
                        // Names are normalized by removing line feeds and then trimming, for
                        // example "Gold\n " becomes "Gold " and then "Gold".
                        type.Name = type.Name?.Replace("\n", string.Empty);
                        type.Name = type.Name?.Trim();
                    }

                    _imaOpeningTypes = new List<Jaltario.Common.Models.ImaProduct>(response.ImaProductList);
                }
                return _imaOpeningTypes;
            }
            finally
            {
                _getImaTypesSyncLock.Release();
            }
        }

        public async Task<List<Office>> GetImaOpeningOfficeAsync(string parentSynchKey)
		{
			var result = await _eribRequestManager.IMAOpeningClaimSelectOffice(parentSynchKey, "");
			var response = result;
			_statusMessageService.SetDataToShow(response.Status);

			// Returns null when the response carries no office list.
			return response.OfficeList?.ToList();
		}
	}
}
