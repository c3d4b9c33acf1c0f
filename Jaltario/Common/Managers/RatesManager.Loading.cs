/*
 * Loads the currency rates from the server and keeps them cached in _rates. _getRatesSyncLock lets
 * only one caller at a time check or refill the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jaltario.Common.Events;
using System.Threading.Tasks;
using Jaltario.Common.Enums;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Core.Interfaces;
using Jaltario.Interfaces;
using Jaltario.Interfaces.EventArguments;
using Jaltario.Interfaces.EventAggregators;
using Jaltario.Interfaces.Managers;
using Jaltario.Interfaces.Services;
using Jaltario.Interfaces.Settings;
using Jaltario.Common.Utilities;

namespace Jaltario.Common.Managers
{
    /// <summary>
    /// Менеджер для сохранения актуального списка курсов
    /// </summary>
    public partial class RatesManager : IRateManager, IDisposable, ICleanable
    {
        #region IRateManager implementation

        /// <summary>
        /// Актуальные курсы
        /// </summary>
        public async Task<List<Rate>> GetRatesAsync(bool isMustUpdate = false)
        {
            try
            {
                await _getRatesSyncLock.WaitAsync();

                // Callers get the cached list itself, not a copy. isMustUpdate forces a reload
                // even when a cache exists.
                if (_rates != null && !isMustUpdate)
                {
                    return _rates;
                }

                var rates = new List<Rate>();
                var response = await _eribRequestManager.RatesList();

                // A failed load returns a new empty list and leaves _rates untouched, so a null
                // cache makes the next call try again.
                if (response.Status.Code != Code.Success || response.Rates == null)
                {
                    return rates;
                }

                // Rates of the two remote-card types, BUY_REMOTE_CARD and SALE_REMOTE_CARD, are
                // dropped before caching.
                response.Rates = response
                    .Rates
                    .Where(p => p.CurrencyRateType.Value != CurrencyRateType.BUY_REMOTE_CARD && p.CurrencyRateType.Value != CurrencyRateType.SALE_REMOTE_CARD)
                    .ToArray();

                rates.AddRange(response.Rates);

                // The cache is replaced only after a successful load.
                _rates = rates;

                return rates;
            }
            finally
            {
                _getRatesSyncLock.Release();
            }
        }

        #endregion
    }
}
