/*
 * Loads the user's cards, accounts, metal accounts, targets and loans through the request manager
 * and keeps each result in a field, so later calls return that list unless a refresh is forced.
 * Each public method has its own lock, so concurrent callers of one method wait and then reuse
 * what the first caller loaded. After loading, the methods report list sizes to the cluster
 * manager as dimensions. The products path also publishes the response status, converts metal
 * balances to roubles using rates, and capitalises names.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jaltario.Common.Extensions;
using Jaltario.Common.Models;
using Jaltario.Common.Services;
using Jaltario.Common.Settings;
using Jaltario.Core.Extensions;
using Jaltario.Core.Interfaces;
using Jaltario.Core.Logger;
using Jaltario.Core.Services.Interfaces;
using Jaltario.Interfaces.Managers;
using Jaltario.Interfaces.Service;
using Jaltario.Personalization;

namespace Jaltario.Common.Managers
{
    public partial class ProductsManager : IProductsManager, ICleanable
    {
        /// <summary>
        /// Получает все доступные продукты для пользователя.
        /// </summary>
        /// <param name="isMustUpdate">Если true, обновит данные в кеше перед получением списка продуктов.</param>
        /// <returns>Список доступных продуктов.</returns>
        public async Task<List<IProduct>> GetProductsAsync(bool isMustUpdate)
        {
            // Held for the whole load so two concurrent calls cannot both request the list and
            // overwrite the cached fields halfway; the finally block releases it even if a request
            // throws.
            await _getProductsSyncLock.WaitAsync();
            try
            {
                // A null field means nothing has been cached yet; otherwise the cached list is
                // returned unless isMustUpdate is true.
                if (null != _products && !isMustUpdate)
                    return _products;

                // If all three response lists are empty, this empty list is returned without being
                // stored in _products, so the next call asks the server again.
                var productsList = new List<IProduct>();

                var response = await _eribRequestManager.ProductsList();

                response.Status.Warnings = null; //чтобы при следующем разложении ответа высветились только свежие ошибки
                response.Status.Errors = null;
                _statusMessageServise.SetDataToShow(response.Status);

                //если три списка null, то ничего и не получилось
                if (response.Cards.IsEmpty() && response.Accounts.IsEmpty() && response.ImAccounts.IsEmpty())
                    return productsList;

                // Cards are filtered twice, and the second call passes true; the blocked-card
                // dimension below is the difference between the two counts.
                _cards = OrderAndFilterProduct(response.Cards);
                _cardsWithBlocked = OrderAndFilterProduct(response.Cards, true);
                _accounts = OrderAndFilterProduct(response.Accounts);
                _imAccounts = OrderAndFilterProduct(response.ImAccounts);
                // The card list prepared here is the one that goes into the result.
                PrepareProducts(_cardsWithBlocked);
                PrepareProducts(_accounts);
                PrepareProducts(_imAccounts);

                // Cached rates are accepted here and are used to express metal account balances in
                // roubles.
                var rates = await _rateManager.GetRatesAsync(false);

                SetImaBalanceInRub(_imAccounts, rates);

                productsList.AddRange(_cardsWithBlocked);
                productsList.AddRange(_accounts);
                productsList.AddRange(_imAccounts);

                // For example, if _cardsWithBlocked has 5 cards and _cards has 4, Card is 4 and
                // BlockedCard is 1. Credit cards are counted only among the unblocked ones.
                _clusterManager.SetDimension(DimensionType.Card, _cards.Count);
                _clusterManager.SetDimension(DimensionType.CreditCard, _cards.Count(x => x.Type.Value == CardType.credit));
                _clusterManager.SetDimension(DimensionType.BlockedCard, _cardsWithBlocked.Count - _cards.Count);
                _clusterManager.SetDimension(DimensionType.Account, _accounts.Count);
                _clusterManager.SetDimension(DimensionType.Ima, _imAccounts.Count);

                // все продукты с маленькой буквы
                foreach (var product in productsList.Where(product => !string.IsNullOrEmpty(product.Name)))
                {
                    // Only the first character is uppercased, using the invariant culture, and the
                    // rest is kept, so "visa classic" becomes "Visa classic". The product objects
                    // themselves are changed.
                    product.Name = $"{char.ToUpperInvariant(product.Name[0])}{product.Name.Substring(1)}";
                }
                
                // The list is cached only after every step above completes.
                _products = productsList;

                return productsList;
            }
            finally
            {
                _getProductsSyncLock.Release();
            }
        }


        /// <summary>
        /// Загружает данные по ЦС из кэша.
        /// </summary>
        /// <param name="isMustUpdate">Если true - обновить данные из кеша перед получением списка ЦС.</param>
        /// <returns>Список ЦС.</returns>
        public async Task<List<Target>> GetTargetsAsync(bool isMustUpdate)
        {
            await _getTargetsSyncLock.WaitAsync();
            try
            {
                if (null != _targets && !isMustUpdate)
                    return _targets;

                var response = await _eribRequestManager.TargetsList();
                if (!response.Targets.IsEmpty())
                {

                    // Only targets with status accountEnabled or accountUnavailable are kept.
                    _targets = (from x in response.Targets
                                where x.Status.Value == TargetStatus.accountEnabled || x.Status.Value == TargetStatus.accountUnavailable select x).ToList();
                    // все продукты с маленькой буквы
                    foreach (var product in _targets.Where(product => !string.IsNullOrEmpty(product.Name)))
                    {
                        product.Name = $"{char.ToUpperInvariant(product.Name[0])}{product.Name.Substring(1)}";
                    }

                }
                /**
                 In case when RqUID used twice targets are not returned from backend.
                 *  Instead of an empty list Errors.Code = 0 should be returned.
                 **/
                else if (response.Status.Code == 0)
                {
                    // When the list is empty and the code is not 0, _targets keeps its previous
                    // value, which is null before the first successful load.
                    _targets = new List<Target>();
                }

                // A null list is reported as zero.
                _clusterManager.SetDimension(DimensionType.Target, _targets?.Count ?? 0);

                return _targets;
            }
            finally
            {
                _getTargetsSyncLock.Release();
            }
        }

        /// <summary>
        /// Загружает данные по кредитам из кэша.
        /// </summary>
        /// <param name="isMustUpdate">Если true - обновить данные из кеша перед получением списка кредитов.</param>
        /// <returns>Список кредитов.</returns>
        public async Task<List<Loan>> GetLoansAsync(bool isMustUpdate)
        {
            await _getLoansSyncLock.WaitAsync();
            try
            {
                if (null != _loans && !isMustUpdate)
                    return _loans;

                var response = await _eribRequestManager.ProductsList(ProductType.loans);
                // This stays null when the response carries no loans, and the dimension is then
                // reported as zero.
                _loans = response.Loans?.ToList();
                _clusterManager.SetDimension(DimensionType.Loan, _loans?.Count ?? 0);

                // Only codes 0 and 4 turn a missing list into an empty cached one. Any other code
                // returns null, leaving the cache empty so the next call retries.
                if ((response.Status.Code == 0 || response.Status.Code == 4) && _loans == null)
                    _loans = new List<Loan>();

                return _loans;
            }
            finally
            {
                _getLoansSyncLock.Release();
            }
        }
    }
}
