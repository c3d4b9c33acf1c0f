using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Jaltario.Common.Configuration;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Core.Extensions;
using Jaltario.Core.Interfaces;
using Jaltario.RequestManagers.Erib;
using Jaltario.Thanks;

namespace Jaltario.Alf
{
    /// <summary>
    /// State shared between screens that use the finance analytics service.
    /// </summary>
    public interface IAlfManager
    {
        bool IsCheckConnect { get; set; }
        bool IsChanged { get; set; }
        string AlfAmountValue { get; set; }
    }

    public partial class AlfManager : IAlfManager, ICleanable
    {
        private readonly IEribRequestManager _eribRequestManager;
        private readonly IStatusMessageService _statusMessageService;
        private readonly IProductsManager _productsManager;
        private readonly IAppConfigurations _appConfigurations;
        private readonly IUserConfigurations _userConfigurations;
        private readonly IThanksRequestManager _thanksRequestManager;
        private Money _expensesForCurrentMonth;
        private string _thanksValue;
        /// <summary>
        /// Lets only one caller build the product list at a time, since LoadMiniProducts replaces
        /// the shared _miniProducts list.
        /// </summary>
        private readonly SemaphoreSlim _getMiniProductsSyncLock;

        public bool IsCheckConnect { get; set; }
        public bool IsChanged { get; set; }

        public string AlfAmountValue { get; set; }

        public AlfManager(IEribRequestManager eribRequestManager, 
            IStatusMessageService statusMessageService, 
            IProductsManager productsManager,
            IAppConfigurations appConfigurations,
            IUserConfigurations userConfigurations,
            IThanksRequestManager thanksRequestManager)
        {
            _eribRequestManager = eribRequestManager;
            _statusMessageService = statusMessageService;
            _productsManager = productsManager;
            _appConfigurations = appConfigurations;
            _userConfigurations = userConfigurations;
            _thanksRequestManager = thanksRequestManager;

            _getMiniProductsSyncLock = new SemaphoreSlim(1, 1);
        }

        /// <summary>
        /// Считает доступную сумму для Спасибо
        /// </summary>
        /// <returns>Возвращает строку "доступная сумма" (например "128 руб.") или null</returns>
        public async Task<string> ThanksAmount()
        {
            // ThanksNew picks the request used; both paths write to the same _thanksValue cache.
            if (_appConfigurations.ThanksNew)
                return await LoadThanksAmountNew();
            else
                return await LoadThanksAmountOld();
        }
        
        private async Task<string> LoadThanksAmountOld()
        {
            // Cached after the first successful load; a failed status leaves the cache empty so
            // the next call asks again, and null is returned.
            if (string.IsNullOrEmpty(_thanksValue))
            {
                var thanksBonuses = await _thanksRequestManager.GetThanksBonus();

                if (thanksBonuses.Status == ResultStatus.Ok)
                {
                    _thanksValue =
                        thanksBonuses.response.preferable.availableBonuses.FormattedWithShortName;
                }
            }

            return _thanksValue;
        }

        private async Task<string> LoadThanksAmountNew()
        {
            if (string.IsNullOrEmpty(_thanksValue))
            {
                var thanksBonuses = await _thanksRequestManager.GetAvailableServices();

                if (thanksBonuses.Status == ResultStatus.Ok)
                {
                    _thanksValue = thanksBonuses.response.preferable.availableBonuses.FormattedWithShortName;
                }
            }
            return _thanksValue;
        }

        /// <summary>
        /// Возвращает список карт пользователя
        /// </summary>
        /// <param name="isMustUpdate">Обновление принудительной</param>
        /// <returns>Список карт</returns>
        public async Task<List<ProductMini>> GetMiniProducts(bool isMustUpdate = false)
        {
            try
            {
                // WaitAsync sits inside try, so if it throws, finally still calls Release on a
                // semaphore it never took.
                await _getMiniProductsSyncLock.WaitAsync();
                return await LoadMiniProducts(isMustUpdate);
            }
            finally
            {
                _getMiniProductsSyncLock.Release();
            }
        }

        /// <summary>
        /// Для вывода в Заметке на плитке расходов
        /// </summary>
        public async Task<Money> LoadExpensesForCurrentMonth(bool isMustUpdate = false)
        {
            // Returns the cached total unless a refresh is forced; there is no cache per month, so
            // only Clean or isMustUpdate refreshes it.
            if (!isMustUpdate && _expensesForCurrentMonth != null) return _expensesForCurrentMonth;
            var responseResult = await _eribRequestManager.GetOperationCategories(DateTime.Now, DateTime.Now);
            // Any status other than Ok throws, so callers must handle the exception.
            if (responseResult.Status != ResultStatus.Ok) throw new Exception();
            var categories = responseResult.response.Categories ?? new List<AlfCategory>();

            // Adds up absolute category amounts, so signs do not cancel: -300 and 200 give 500.
            _expensesForCurrentMonth = new Money(categories.Sum(x => Math.Abs(x.NationalSum.Amount)));
            return _expensesForCurrentMonth;
        }

        /// <summary>
        /// Загружает весь список продуктов
        /// </summary>
        /// <param name="isMustUpdate">Обновление принудительно</param>
        /// <returns>Список карт</returns>
        private async Task<List<ProductMini>> LoadMiniProducts(bool isMustUpdate = false)
        {
            // The status is checked once per session; after NotConnected or NoProducts the flag
            // goes back to false so the next load checks again.
            if (!IsCheckConnect)
            {
                var response = await _eribRequestManager.FinanceState();
                _statusMessageService.SetDataToShow(response.Status);

                // No result means no status, so the method returns null rather than a list and
                // callers must allow for that.
                if (response.Result == null) return null;

                AlfAmountValue = null;

                var status = response.Result.AlfServiceStatus.Status;
                // Set before the switch so statuses it does not handle still count as checked.
                IsCheckConnect = true;
                switch (status)
                {
                    case Status.ServiceStatusNoOperations:
                    case Status.ServiceStatusOk:
                        _userConfigurations.ClientPromoCodeMobile.Show();
                        break;
                    case Status.ServiceStatusNotConnected:
                    case Status.ServiceStatusNoProducts:
                        _userConfigurations.ClientPromoCodeMobile.Hide();
                        IsCheckConnect = false;
                        break;
                }
            }

            // A new list is built on each call, so a forced update replaces the old contents.
            _miniProducts = new List<ProductMini>();

            // Вклады
            if (_userConfigurations.TargetsPermission.IsShow)
            {
                var responseTargets = await _eribRequestManager.GetTargets(isMustUpdate);

                if (responseTargets.Status == ResultStatus.Ok)
                {
                    var targets = responseTargets.response;
                    if (targets != null && targets.Any())
                    {
                        // Only products the products manager already knows are added; server items
                        // with no match are ignored.
                        _miniProducts.AddRange(
                            _productsManager.ListAll()
                                .Where(x => targets.Any(y => y.ProductId == x.ProductId)));
                    }
                }
            }

            // Счета
            {
                var responseAccounts = await _eribRequestManager.GetAccounts(isMustUpdate);

                if (responseAccounts.Status == ResultStatus.Ok)
                {
                    var list = responseAccounts.response;

                    if (list != null && list.Any())
                    {
                        // Only accounts in state OPENED are included.
                        _miniProducts.AddRange(
                            _productsManager.ListAll()
                                .Where(x => list.Any(y => y.State.Value == AccountState.OPENED && y.ProductId == x.ProductId)));
                    }
                }
            }

            // Карты
            if (_userConfigurations.AlfPermission.IsShow)
            {
                var responseCards = await _eribRequestManager.GetCards(isMustUpdate);

                if (responseCards.Status == ResultStatus.Ok)
                {
                    var list = responseCards.response;

                    if (list != null && list.Any())
                    {
                        // Only active cards are added here.
                        _miniProducts.AddRange(
                            _productsManager.ListAll()
                                .Where(
                                    x =>
                                        list.Any(
                                            y =>
                                                y.State.Value == CardState.active && y.ProductId == x.ProductId)));

                        // Кредитки
                        var credits = _productsManager.ListAll()
                            .Where(
                                x =>
                                    list.Any(
                                        y =>
                                            y.Type.Value == CardType.credit && y.ProductId == x.ProductId))
                            .ToList();
                        // Credit cards are marked with IsCredit and added again whatever their
                        // state, so an active credit card can appear twice in the list.
                        credits.ForEach(x => x.IsCredit = true);
                        _miniProducts.AddRange(credits);
                    }
                }
            }

            // ОМС
            if (_userConfigurations.OmniChannelHistoryService.IsShow)
            {
                var responseAccounts = await _eribRequestManager.GetImAccounts(isMustUpdate);

                if (responseAccounts.Status == ResultStatus.Ok)
                {
                    var list = responseAccounts.response;

                    if (list != null && list.Any())
                    {
                        // Metal accounts are included only in the opened state.
                        _miniProducts.AddRange(
                            _productsManager.ListAll()
                                .Where(x => list.Any(y => y.State.Value == IMAState.opened && y.ProductId == x.ProductId)));
                    }
                }
            }

            return _miniProducts;
        }

        public void Clean(CleaningState state)
        {
            IsChanged = false;
            _miniProducts?.Clear();
            _miniProducts = null;
            _expensesForCurrentMonth = null;
            _thanksValue = null;
            AlfAmountValue = null;
            // IsCheckConnect is reset only at level Second and above, so lighter cleaning keeps
            // the checked status.
            if (state >= CleaningState.Second)
                IsCheckConnect = false;
        }
    }
}
