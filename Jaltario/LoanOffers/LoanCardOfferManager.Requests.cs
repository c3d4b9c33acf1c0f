/*
 * Loads loan card offer data through the Erib request manager. Offers and stage options each have
 * their own cache and semaphore, so concurrent calls run one at a time. Callers get the cached
 * result unless isMustUpdate is set. Office lookup is not cached and is keyed by the number taken
 * from a cash machine's name.
 */
namespace Jaltario.LoanOffers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Jaltario.Map;
    using Caliburn.Micro;
    using Jaltario.Core.Extensions;
    using Jaltario.Core.Interfaces;
    using Jaltario.Interfaces.Common;
    using Jaltario.LoanOffers.Enums;
    using Jaltario.RequestManagers.Eribs;
    using Jaltario.Common.Models;
    using Jaltario.Payments.Models.LoanOffers;

    using LoanCardOfferLocaStrings = Common.Utils.LocalizeStrings;

    public partial class LoanCardOfferManager : ILoanCardOfferManager, ICleanable
	{
        public async Task<LoanCardOfferViewModel> GetLoanCardOfferAsync(bool isMustUpdate = false)
        {
            // The setting is checked before the lock is taken; when it is disabled the cache is
            // cleared, so re-enabling it forces a fresh request.
            if (!_userSettings.LoanCardOfferEnable)
            {
                _loanCardOffers = null;
                return null;
            }

            try
            {
                await _getLoanCardOffersSyncLock.WaitAsync();

                if (_loanCardOffers != null && !isMustUpdate)
                {
                    return _loanCardOffers?.FirstOrDefault();
                }

                var result = await _eribRequestManager.LoanOffer();
                var response = result;

                // A failed status clears the cache so the next call retries, and this status is
                // not passed to the status message service.
                if (result.Status.Code != 0)
                {
                    _loanCardOffers = null;
                    return null;
                }

                // A missing offer list becomes an empty list, which still counts as cached, so
                // later calls return null without a request until isMustUpdate is set.
                _loanCardOffers = response.OfferInfoData?.LoanCardOffers?.Select(x => new LoanCardOfferViewModel(x)).ToList() ?? new List<LoanCardOfferViewModel>();
                return _loanCardOffers.FirstOrDefault();
            }
            finally
            {
                _getLoanCardOffersSyncLock.Release();
            }
        }

        public async Task<List<LoanCardOfferStageTypeOption>> GetOptionsAsync(bool isMustUpdate = false)
        {
            try
            {
                await _getOptionsSyncLock.WaitAsync();

                if (!_options.IsEmpty() && !isMustUpdate)
                {
                    return _options;
                }

                var result = await _eribRequestManager.LoanCardOfferInit();
				var response = result;
                _statusMessageService.SetDataToShow(response.Status);

                if (response.LoanCardOfferStage != null && response.LoanCardOfferStage.Any())
                {
                    // Stages whose name contains the localized text from
                    // LoanCardOfferLocaStrings.Get are dropped, and each remaining stage gets its
                    // details from GetFullInfoLoanCardOffer.
                    var listLoanCardOfferStageTypeOption = response.LoanCardOfferStage.Where(x => !x.Name.Contains(LoanCardOfferLocaStrings.Get("массовое предложение"))).ToList();
                    foreach (var option in listLoanCardOfferStageTypeOption)
                    {
                        option.ListDetails = new List<LoanCardOfferOptionDetailItem>(GetFullInfoLoanCardOffer(option));
                    }

                    // If filtering leaves no stages, the previous _options is kept and returned.
                    if (listLoanCardOfferStageTypeOption.Count > 0)
                    {
                        _options = new List<LoanCardOfferStageTypeOption>();
                        _options = listLoanCardOfferStageTypeOption;
                    }
                }

                return _options;
            }
            finally
            {
                _getOptionsSyncLock.Release();
            }
        }

        public async Task<List<LoanCardOfferOffice>> SelectOfficeAsync(Cashmachine office)
        {
            // The office number is the text after the last '№', so "Office №123" yields "123"; a
            // name without '№' is sent whole.
            var result = await _eribRequestManager.LoanCardOfferOffice(office.Name.Split('№').Last());
			var response = result;
            _statusMessageService.SetDataToShow(response.Status);

            // A failed status yields null, while a successful response without offices yields an
            // empty list.
            if (response.Status.Code != 0)
            {
                return null;
            }

            return response.OfficeList == null ? new List<LoanCardOfferOffice>() : response.OfficeList.ToList();
        }
	}
}
