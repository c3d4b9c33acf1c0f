/*
 * Loads and caches deposit product data for deposit opening. GetDepositsList first makes sure the
 * deposit configuration is loaded, then fetches the product list once and builds one semaphore per
 * distinct deposit key, where the key is the deposit's ToString value. GetConditionsList and
 * GetDepositInfoFull read and fill one shared cache of full product info under that same key, but
 * each uses its own locking. GetDepositByTitle searches the list that GetDepositsList returns.
 * Responses with a nonzero status code are never cached, so a later call sends the request again.
 */
using Newtonsoft.Json;
using Jaltario.Core.Interfaces;
using JaltarioBusinessClient.Implementations.Abstract;
using JaltarioBusinessClient.Implementations.DepositOpening.Helpers.Parsers;
using JaltarioBusinessClient.Implementations.Helpers;
using JaltarioBusinessClient.Implementations.UIThreadManager.Helpers;
using JaltarioBusinessClient.Interfaces.DepositOpening.Managers;
using JaltarioBusinessClient.Interfaces.Managers;
using JaltarioBusinessClient.Interfaces.Messaging;
using JaltarioBusinessClient.Interfaces.Network.Http;
using JaltarioBusinessClient.Model.API.JSON.IndividualClient.DepositOpeningOperations.DepostiListResponse;
using JaltarioBusinessClient.Model.API.JSON.IndividualClient.DepositOpeningOperations.DepostiProductsInfoResponse;
using JaltarioBusinessClient.Services.Managers.API.Exception;
using JaltarioClient.Model.DAO;
using JaltarioClient.Model.ERIB.API.API.JSON.IndividualClient.DepositOpeningOperations.ConditionsConfigurations;
using JaltarioClient.Model.ERIB.API.API.JSON.IndividualClient.DepositOpeningOperations.ConditionsConfigurations.Helpers;
using JaltarioDigitalAPI.Client;
using JaltarioDigitalAPI.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Jaltario.DepositOpening
{
    public partial class DepositOpeningManager : IDepositOpeningManager, IDisposable, ICleanable
    {
        public async Task<IEnumerable<Deposit>> GetDepositsList()
        {
            // Only one caller at a time gets past this point, so the configuration and the list
            // are requested once and later callers just read the cache.
            await _depositListMutex.WaitAsync();

            try
            {
                bool configLoaded = await LoadConfig();

                // If the configuration cannot be loaded, nothing is requested and the current
                // cache, possibly null, is returned. Once the list is cached it is never refreshed
                // here.
                if (configLoaded && _depositListCached == null)
                {
                    var depositsList = await _eribRequestManager.DepositsProductsList();

                    // A nonzero status is passed to the status message service for display, and
                    // nothing is cached, so the next call retries.
                    if (depositsList.Status.Code != 0)
                    {
                        await _statusMessageService.SetDataToShowAsync(depositsList.Status);
                    }
                    else
                    {
                        if (depositsList.DepositsList != null)
                        {
                            _depositListCached = depositsList.DepositsList.ToList();
                            SortDepositList(depositsList.DepositsList);

                            //Создаем список семафоров для каждого уникального вида депозита с заполнением их 1
                            _conditionsListMutexes = _depositListCached.GroupBy(x => x.ToString())
                                .Select(x => x.First()).ToDictionary(d => d.ToString(), d => new SemaphoreSlim(1, 1));
                        }
                    }
                }
            }
            finally
            {
                // Released in finally so that a request that throws does not leave the semaphore
                // held and block every later caller.
                _depositListMutex.Release();
            }

            // Null when the configuration or the list request failed and no earlier call
            // succeeded.
            return _depositListCached;
        }

        /// <summary>
        /// Загружает условия по вкладу и кеширует полученную информацию. На время операции
        /// блокирует семафор, соответствующий виду вклада.
        /// </summary>
        public async Task<List<ConditionItem>> GetConditionsList(Deposit deposit)
        {
            // Per-kind semaphores exist only after GetDepositsList has built them. Two Deposit
            // objects whose ToString values match share one semaphore. For a key not in the
            // dictionary, a new semaphore is made that only this call ever sees.
            SemaphoreSlim localMutex = _conditionsListMutexes.ContainsKey(deposit.ToString())
                ? _conditionsListMutexes[deposit.ToString()]
                : new SemaphoreSlim(1, 1);

            await localMutex.WaitAsync();
            try
            {
                if (_depositFullInfoCached.ContainsKey(deposit.ToString()))
                {
                    // ToList returns a new list, so callers can change it without altering the
                    // cached response.
                    return _depositFullInfoCached[deposit.ToString()].ConditionsList.ToList();
                }

                // The promo segment is sent only when UsePromoRate is set and a PromoCode exists.
                // For example, UsePromoRate true with a null PromoCode sends 0.
                var promoCode = (deposit.UsePromoRate && deposit.PromoCode != null) ? deposit.PromoCode.Segment : 0;
                // The final flag also requires CanOpenPromoDeposit, so promo rates are requested
                // only when both that property and the deposit allow them.
                var depositInfo =
                    await
                        _eribRequestManager.DepositsProductsInfo(deposit.DepositType, deposit.DepositId, deposit.DepositGroup,
                            promoCode, CanOpenPromoDeposit && deposit.UsePromoRate);
                if (depositInfo.Status.Code != 0)
                {
                    // Returns null on failure, and nothing is cached, so the next call repeats the
                    // request.
                    return null;
                }

                // GetDepositInfoFull fills the same cache under another lock and may have stored
                // this deposit meanwhile, so the entry is set rather than added.
                _depositFullInfoCached[deposit.ToString()] = depositInfo;
                return _depositFullInfoCached[deposit.ToString()].ConditionsList.ToList();
            }
            finally
            {
                localMutex.Release();
            }
        }

        public async Task<DepositsProductsInfoResponse> GetDepositInfoFull(Deposit deposit)
        {
            // A single lock covers every deposit kind here, unlike GetConditionsList, which locks
            // per kind.
            await _depositInfoFullMutex.WaitAsync();

            try
            {
                if (_depositFullInfoCached.ContainsKey(deposit.ToString()))
                {
                    // Returns the cached response object itself, unlike GetConditionsList, which
                    // hands out a copy of the conditions list.
                    return _depositFullInfoCached[deposit.ToString()];
                }

                int promoCode = (deposit.UsePromoRate && deposit.PromoCode != null) ? deposit.PromoCode.Segment : 0;
                var depositInfo =
                    await
                        _eribRequestManager.DepositsProductsInfo(deposit.DepositType, deposit.DepositId, deposit.DepositGroup,
                            promoCode, CanOpenPromoDeposit && deposit.UsePromoRate);

                if (depositInfo.Status.Code != 0)
                {
                    return null;
                }

                // Set by indexer because GetConditionsList writes to the same cache under a
                // different lock and may already have stored this key.
                _depositFullInfoCached[deposit.ToString()] = depositInfo;

                return _depositFullInfoCached[deposit.ToString()];
            }
            finally
            {
                _depositInfoFullMutex.Release();
            }
        }


        public async Task<Deposit> GetDepositByTitle(string title)
        {
            // A null or empty title returns null without loading the deposit list.
            if (string.IsNullOrEmpty(title))
            {
                return null;
            }

            var deposits = await GetDepositsList();

            // Returns the first deposit whose title matches exactly, or null when the list is
            // unavailable or nothing matches.
            return deposits?.FirstOrDefault(d => d.Title == title);
        }

        /// <summary>
        /// Возвращает информацию о конфигурации сервиса вкладов. Если информация о конфигурации уже была получена, не производит запроса.
        /// </summary>
        /// <returns>True - конфигурация получена и доступна для работы, False - конфигурация не может быть получена</returns>
        private async Task<bool> LoadConfig()
        {
            // An empty configuration array counts as not loaded. This method takes no lock itself;
            // in GetDepositsList it runs while _depositListMutex is held.
            if (_depositsConfigurationsCached == null || _depositsConfigurationsCached.Length == 0)
            {
                //gets new deposits
                DepositsConfigurationsResponse content = await _eribRequestManager.GetDepositsConfigurations();
                // A null response, a null array or an empty array all return false and leave the
                // cache empty, so a later call tries again.
                if (content?.Deposits != null && content.Deposits.Length > 0)
                {
                    _depositsConfigurationsCached = content.Deposits;
                    return true;
                }
                return false;
            }
            // A cached, non-empty configuration is reused without sending a request.
            return true;
        }
    }
}
