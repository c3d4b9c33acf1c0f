/*
 * Keeps cached loan-card options and offers for the current user and turns one option into labeled
 * detail rows for display. GetFullInfoLoanCardOffer walks an option's fields in a fixed order and
 * hands each to AddParamToList. AddParamToList formats the value, adds a unit suffix and drops
 * empty entries. Clean, reached through ICleanable, leaves both caches null. The constructor
 * creates the two one-slot semaphores once per instance.
 */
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

        readonly IUserSettings _userSettings;


        readonly IEribRequestManager _eribRequestManager;


        readonly IStatusMessageService _statusMessageService;


        /// <summary>
        /// One-slot semaphore (initial and max count 1), so at most one caller holds it at a time.
        /// </summary>
        readonly SemaphoreSlim _getOptionsSyncLock;


        /// <summary>
        /// Same one-slot setup as _getOptionsSyncLock, kept separate so the two can be held
        /// independently.
        /// </summary>
        readonly SemaphoreSlim _getLoanCardOffersSyncLock;

        /// <summary>
        /// Cached options; null until assigned and again after Clean.
        /// </summary>
        List<LoanCardOfferStageTypeOption> _options;

        List<LoanCardOfferViewModel> _loanCardOffers;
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
        /// Rows come out in the order of the calls below. A null Money field (MaxLimit,
        /// FirstYearPayment, NextYearPayment) produces no row, while GracePeriodDuration, an int,
        /// always reaches the formatter.
        /// </summary>
        private List<LoanCardOfferOptionDetailItem> GetFullInfoLoanCardOffer(LoanCardOfferStageTypeOption tmp)
        {
            List<LoanCardOfferOptionDetailItem> result = new List<LoanCardOfferOptionDetailItem>();

            AddParamToList(LocalizeStrings.Get("Максимальный кредитный лимит")+":", tmp.MaxLimit, LocalizeStrings.Get("Изменить кредитный лимит вы сможете при получении карты в отделении Сбербанка"), ref result,null);

            // An int of 0 prints as "0", which does not match the "0,00" test, so a zero duration
            // shows as "0" plus the day suffix rather than the none text.
            AddParamToList(LocalizeStrings.Get("Льготный период(дней)") + ":", tmp.GracePeriodDuration,null, ref result," " + LocalizeStrings.Get("дн."));

            AddParamToList(LocalizeStrings.Get("Процентная ставка в льготный период") + ":", tmp.GracePeriodInterestRate, null, ref result,"%");

            AddParamToList(LocalizeStrings.Get("Процентная ставка")+":", tmp.OfferInterestRate, null, ref result,"%");

            AddParamToList(LocalizeStrings.Get("Годовое обслуживание первый год")+":", tmp.FirstYearPayment, null, ref result,null);

            AddParamToList(LocalizeStrings.Get("Годовое обслуживание за последующие года")+":", tmp.NextYearPayment, null, ref result, null);

            // The value is an empty string rather than null so the null check does not drop it.
            // The row then survives only if Terms is non-empty, and the Terms text goes into
            // Description, not Text.
            AddParamToList(LocalizeStrings.Get("Дополнительные условия")+":", "", tmp.Terms, ref result,null);

            return result;
        }

        /// <summary>
        /// Adds nothing for a null value. Otherwise it trims the value's text, swaps zero-looking
        /// text for the none label and appends the suffix, then keeps the row only if text or help
        /// text remains.
        /// </summary>
        private void AddParamToList(string name, object value, string helpText, ref List<LoanCardOfferOptionDetailItem> list, string more)
        {
            if (value == null)
                return;

            string strvalue = value.ToString().Trim();
            // Matches comma-decimal zero text: a rate "0,00" with suffix "%" ends as the none text
            // followed by "%". Any text beginning this way, such as "0,005", is replaced too.
            if (strvalue.StartsWith("0,00"))
            {
                strvalue = LocalizeStrings.Get("отсутствует");
            }

            if (more != null)
            {
                strvalue = strvalue + more;
            }

            // An empty result is dropped unless it carries help text, so a label whose value is
            // blank but which has Terms as help text still gets added.
            if (string.IsNullOrEmpty(strvalue.Trim()) && string.IsNullOrEmpty(helpText))
                return;

            // Text joins label and value with one space, e.g. a label ending in ":" and "12,5%"
            // give "label: 12,5%".
            LoanCardOfferOptionDetailItem itemDetails = new LoanCardOfferOptionDetailItem()
            {
                Text = name + " " + strvalue,
                Description = helpText
            };

            list.Add(itemDetails);
        }

        public void Clean(CleaningState state)
        {
            _options = null;

            // Clearing before dropping the reference empties the list for any other holder of the
            // same instance as well.
            _loanCardOffers?.Clear();
            _loanCardOffers = null;
        }

        #endregion
    }
}
