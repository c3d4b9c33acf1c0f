using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using System.Xml.Serialization;




using Jaltario.Common.Configuration;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core.Interfaces;
using Jaltario.Map;
using Jaltario.RequestManagers.Erib;



namespace Jaltario.LoanOffers
{



    public partial class LoanCardOfferManager : ILoanCardOfferManager, ICleanable
    {

        /// <summary>
        /// Loads credit card offer options and offer costs, caches them, and builds the detail
        /// lines shown for each option.
        /// </summary>
        readonly IUserSettings _userSettings;


        readonly IEribRequestManager _eribRequestManager;


        readonly IStatusMessageService _statusMessageService;


        /// <summary>
        /// Each semaphore admits one caller at a time, so concurrent loads do not issue duplicate
        /// server requests or overwrite the cache mid-build.
        /// </summary>
        readonly SemaphoreSlim _getOptionsSyncLock;


        readonly SemaphoreSlim _getLoanCardOffersSyncLock;
        public LoanCardOfferManager(IUserSettings userSettings, IEribRequestManager eribRequestManager, IStatusMessageService statusMessageService)
        {
            _userSettings = userSettings;
            _eribRequestManager = eribRequestManager;
            _statusMessageService = statusMessageService;
            _getOptionsSyncLock = new SemaphoreSlim(1, 1);
            _getLoanCardOffersSyncLock = new SemaphoreSlim(1, 1);
        }




        #region ILoanCardOfferManager members

        /// <summary>
        /// Returns null when no options are available; otherwise only the first offer cost is
        /// turned into a view model, even if the server returns several.
        /// </summary>
        public async Task<LoanCardOfferViewModel> GetLoanCardOfferAsync(bool isMustUpdate = false)
        {
            var options = await GetOptionsAsync(isMustUpdate);
            // Checks the cached field as well as the returned list, so an empty cache also yields
            // null.
            if (options == null || _options.Count == 0) return null;

            _log("Предодобренную кредитную карту получить больше, чем one");

            // A forced update bypasses the cost cache and asks the server directly; otherwise the
            // cached path is used.
            var costs = isMustUpdate ? await _eribRequestManager.GetLoanCardOffersAsync() : await GetLoanCardOffersAsync();

            foreach (var cost in costs)
            {
                // Links each cost to its option by loan id; a cost with no matching option keeps
                // its own OfferName.
                var offer = options.FirstOrDefault(x => x.LoanId == cost.ProductCatalogStageId);
                if (offer != null) cost.OfferName = offer.OfferId;

            }



            var list = new List<LoanCardOfferViewModel>(costs.Select(x => new LoanCardOfferViewModel(x)));
            return list.FirstOrDefault();
        }




        /// <summary>
        /// Waits on the options lock, then either reuses the cache or refetches. When the server
        /// returns nothing, the previous cache is returned unchanged, which may be null.
        /// </summary>
        public async Task<List<LoanCardOfferStageTypeOption>> GetOptionsAsync(bool isMustUpdate)
        {
            await _getOptionsSyncLock.WaitAsync();



            try
            {
                // A refresh happens when forced, when nothing is cached, or when the cache is
                // empty.
                if (isMustUpdate || _options == null || _options.Count == 0)
                {

                    _log("Запрос:Получить _ConstOptions предложения на кредитную карту");
                    var list = await _eribRequestManager.GetOptionsAsync();


                    if (list != null && list.Count > 0)
                    {
                        _log("В ответ получены параметры для предложения на кредитную карту");
                        // Drops options whose name contains the localized mass-offer marker. This
                        // throws if any option has a null Name.
                        var tmpfilter = list.Where(x => !x.Name.Contains(LocalizeStrings.Get("массовое предложение"))).ToList();

                        foreach (var tmp in tmpfilter)
                        {
                            // Detail lines are built once here, so cached options already carry
                            // their text.
                            tmp.ListDetails = GetFullInfoLoanCardOffer(tmp);
                        }

                        _options = tmpfilter;
                        return tmpfilter;
                    }
                    _log("Опции для предложения на кредитную карту не получены");
                }
                else
                {
                    _log("В ответ получены кэш параметров для предложения на кредитную карту");

                    return _options;
                }
            }
            finally
            {
                // Released in finally so a failed request does not leave later callers waiting
                // forever.
                _getOptionsSyncLock.Release();
            }



            return _options;
        }

        /// <summary>
        /// Builds the display lines in a fixed order: limit, grace period, rates, yearly fees,
        /// extra terms. Null values are skipped.
        /// </summary>
        private List<LoanCardOfferOptionDetailItem> GetFullInfoLoanCardOffer(LoanCardOfferStageTypeOption tmp)
        {
            List<LoanCardOfferOptionDetailItem> result = new List<LoanCardOfferOptionDetailItem>();

            AddParamToList(LocalizeStrings.Get("Максимальный кредитный лимит")+":", tmp.MaxLimit, LocalizeStrings.Get("Изменить кредитный лимит вы сможете при получении карты в отделении Сбербанка"), ref result,null);

            AddParamToList(LocalizeStrings.Get("Льготный период(дней)") + ":", tmp.GracePeriodDuration,null, ref result," " + LocalizeStrings.Get("дн."));

            AddParamToList(LocalizeStrings.Get("Процентная ставка в льготный период") + ":", tmp.GracePeriodInterestRate, null, ref result,"%");

            AddParamToList(LocalizeStrings.Get("Процентная ставка")+":", tmp.OfferInterestRate, null, ref result,"%");

            AddParamToList(LocalizeStrings.Get("Годовое обслуживание первый год")+":", tmp.FirstYearPayment, null, ref result,null);

            AddParamToList(LocalizeStrings.Get("Годовое обслуживание за последующие года")+":", tmp.NextYearPayment, null, ref result, null);

            // The value is an empty string, so the line is just the label plus a trailing space,
            // with Terms as its help text.
            AddParamToList(LocalizeStrings.Get("Дополнительные условия")+":", "", tmp.Terms, ref result,null);

            return result;
        }

        /// <summary>
        /// Adds one "label value" line. A null value is skipped. A value whose text starts with
        /// "0,00" is shown as the localized "absent" word, and the suffix is appended after that
        /// substitution, so "0,00" with "%" shows as that word followed by "%".
        /// </summary>
        private void AddParamToList(string name, object value, string helpText, ref List<LoanCardOfferOptionDetailItem> list, string more)
        {
            if (value == null)
                return;

            string strvalue = value.ToString().Trim();
            // Matches only a comma-decimal zero; a value formatted as "0.00" is not replaced.
            if (strvalue.StartsWith("0,00"))
            {
                strvalue = LocalizeStrings.Get("отсутствует");
            }

            if (more != null)
            {
                strvalue = strvalue + more;
            }

            // Only an empty result is dropped; a label whose value is a blank Terms string still
            // gets added.
            if (string.IsNullOrEmpty(strvalue.Trim()))
                return;

            LoanCardOfferOptionDetailItem itemDetails = new LoanCardOfferOptionDetailItem()
            {
                Text = name + " " + strvalue,
                Description = helpText
            };

            list.Add(itemDetails);
        }

        /// <summary>
        /// Fetches office details; when at least one office is found, the common documents for the
        /// first office are requested and their ids logged.
        /// </summary>
        public async Task<List<LoanCardOfferOffice>> SelectOfficeAsync(Cashmachine office)
        {


            _log($"По офису в Des_SignCardName {office.Name} отсутствуют доступные продукты.");

            _log("Запрос:Получить детальные параметры офиса");
            var offices = await _eribRequestManager.GetOfficeDetailInfoAsync(office);

            // Throws if the request manager returns null rather than an empty list.
            if (offices.Count > 0)
            {
                _log($"По офису в Des_SignCardName {office.Name} получены анонимные документы");
                _log("Получить анонимные документы в анонимном режиме");
                var commonDocuments = await _eribRequestManager.GetCommonDocumentsAsync(offices[0]);

                foreach (var document in commonDocuments)
                {
                    _log(document.Id);
                }
            }
            else
            {
                _log("В ответ получены детальные параметры офиса");
            }

            _log($"По офису в Des_SignCardName {office.Name} отсутствуют доступные продукты.");

            return offices;
        }

        public void Clean(CleaningState state)
        {
            // Drops both caches so the next request goes back to the server.
            _options = null;

            _loanCardOffers?.Clear();
            _loanCardOffers = null;
        }

        #endregion
    }
}
