/*
 * Supplies the manager's cached figures: the Thanks bonus balance, a short list of cards, accounts
 * and metal accounts, and the total spending for the current month. Each loader keeps its result
 * in a private field and returns that field on later calls, so a fresh request is made only on the
 * first call, after a failure, or when isMustUpdate is true. The Thanks balance comes from one of
 * two sources picked by the app configuration: either an HTML page parsed with a regex, or a JSON
 * endpoint built from a URL returned by the request manager. The mini-product list keeps only
 * entries that match products already loaded by the products manager, and a semaphore makes
 * concurrent callers take turns.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

using Caliburn.Micro;

using Newtonsoft.Json;

using Jaltario.Common;
using Jaltario.Common.Confirmation;
using Jaltario.Common.Managers;
using Jaltario.Common.Managers.Interface;
using Jaltario.Common.Messages;
using Jaltario.Common.Models;
using Jaltario.Common.Models.Converters;
using Jaltario.Common.Models.Feed;
using Jaltario.Common.Models.Offer;
using Jaltario.Common.Models.Ticket;
using Jaltario.Common.Models.VTB;
using Jaltario.Common.Requests;
using Jaltario.Common.Requests.AdOnline;
using Jaltario.Common.Requests.Ticket;
using Jaltario.Common.Requests.Ticket.X;
using Jaltario.Common.Security;
using Jaltario.Common.SettingsModel;
using Jaltario.Common.Utils;
using Jaltario.Core.Attributes;
using Jaltario.Core.Helpers;
using Jaltario.Core.Interfaces;
using Jaltario.Core.Models;
using Jaltario.Core.Services.Interfaces.Fabric;
using Jaltario.Core.Services.Interfaces.Main;
using Jaltario.Core.Services.Interfaces.Security;
using Jaltario.Core.Utils;
using Jaltario.CRM;
using Jaltario.CRMQuestionnaire;
using Jaltario.EsaDme;
using Jaltario.Fasterpayments;
using Jaltario.Interfaces;
using Jaltario.Interfaces.Managers;
using Jaltario.Interfaces.Models;
using Jaltario.Mobilebank.Common;
using Jaltario.Mobilebank.Common.Mockup;
using Jaltario.Mobilebank.Common.Responses.CardOperations;
using Jaltario.Mobilebank.Common.Responses.Dbol;
using Jaltario.Mobilebank.Common.Responses.Insurance;
using Jaltario.Mobilebank.Common.Responses.LoadLoyaltyCard;
using Jaltario.Mobilebank.Common.Responses.MobilePayment;
using Jaltario.Mobilebank.Common.Responses.News;
using Jaltario.Mobilebank.Common.Responses.Payment;
using Jaltario.Mobilebank.Common.Responses.PaymentOperations;
using Jaltario.Common.Models;
using Jaltario.PayGuru;
using Jaltario.Requests.AcceptCredit;
using Jaltario.SRM;
using Jaltario.SRMOnlineInvestment;
using Jaltario.Thanks;

namespace Jaltario.Alf
{
    public partial class AlfManager : IAlfManager, ICleanable
    {
        #region Универсальные методы
        /// <summary>
        /// Возвращает баланс по бонусам Thanks.
        /// </summary>
        /// <returns>Баланс по бонусам Thanks.</returns>
        public async Task<string> ThanksAmount()
        {
            // A cached value is returned even when it is an empty string, so an empty balance from
            // a failed load is kept until _thanksValue is reset.
            if (this._thanksValue != null)
            {
                return this._thanksValue;
            }
            // The disabled case returns an empty string without caching it, so the configuration
            // is checked again on the next call.
            if (!this._appConfigurations.Thanks || !(bool)this._userConfigurations.LoyaltyService)
            {
                return string.Empty;
            }
            // ThanksNew picks the JSON endpoint path; otherwise the balance is scraped from HTML.
            if (this._appConfigurations.ThanksNew)
            {
                this._thanksValue = await this.LoadEribBalance();
            }
            else
            {
                this._thanksValue = await this.GetThanksBalanceHtml();
            }
            return this._thanksValue;
        }

        /// <summary>
        /// Возвращает загруженный баланс по бонусам Thanks.
        /// </summary>
        /// <returns>Баланс по бонусам Thanks.</returns>
        public async Task<string> GetThanksBalanceHtml()
        {
            // Default result when the page has no balance element.
            string balance = "0 Б";
            // A null page becomes an empty string so that Contains and the regex still run and the
            // result falls back to the default.
            string html = await this._eribRequestManager.GetThanksHtml() ?? "";
            // The page is checked against the localized registration prompt, and the result is
            // replaced by a localized label instead of a number.
            if (html.Contains(LocalizeStrings.Get("Пройдите регистрацию")))
            {
                balance = LocalizeStrings.Get("Зарегистрироваться");
            }
            else
            {
                // Captures the number inside the span with class balance__thanks-count and id
                // balance-banner. The \S? parts allow an optional quote around the attribute
                // values, and the number may have one or two decimal digits.
                Regex regex = new Regex("span\\s+class\\s*=\\s*\\S?balance__thanks-count\\S?\\s*id=\\S?balance-banner\\S?>(\\d+(\\.\\d{1,2})?)</span>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                MatchCollection matchCollection = regex.Matches(html);
                if (matchCollection.Count == 0)
                {
                    balance = "0 Б";
                }
                else if (matchCollection.Count > 0 && matchCollection[0].Groups.Count >= 2)
                {
                    // Only the whole part is kept: a captured "150.75" splits into "150" and "75",
                    // which gives "150 Б".
                    string[] array = matchCollection[0].Groups[1].Value.Split(new char[]
                    {
                        '.'
                    });
                    balance = array[0] + " Б";
                }
            }
            return balance;
        }

        /// <summary>
        /// Возвращает баланс по бонусам для платежей.
        /// </summary>
        /// <returns>Баланс бонусов</returns>
        public async Task<string> LoadEribBalance()
        {
            string balance = string.Empty;
            ThanksBonusResponse thanksBonusResponse = await this._eribRequestManager.ThanksBonusUrl();
            // The early return happens only when the status is non-zero and the URL is empty at
            // the same time. Otherwise the URL is parsed below.
            if (thanksBonusResponse.Status.Code != 0 && string.IsNullOrEmpty(thanksBonusResponse.Url))
            {
                return balance;
            }
            try
            {
                // An invalid or empty URL throws here, and the empty catch below turns it into an
                // empty balance. A failed request is handled the same way.
                Uri uri = new Uri(thanksBonusResponse.Url);
                string endpointUrl = uri.Scheme + "://" + uri.Host + "/sbrf-mobile/api/participant/info" + uri.Query;
                ThanksBalanceResponse thanksBalanceResponse = await this._thanksRequestManager.ThanksAmount(endpointUrl);
                string balanceText = thanksBalanceResponse?.Balance;
                // The last two characters of the balance text are dropped. For example, "12345"
                // becomes "123 Б". Text of two characters or fewer leaves the balance empty.
                if (balanceText?.Length > 2)
                {
                    balance = balanceText.Remove(balanceText.Length - 2) + " Б";
                }
            }
            catch
            {
            }
            return balance;
        }

        /// <summary>
        /// Возвращает краткий список карт, счетов и металлических счетов
        /// </summary>
        /// <param name="isMustUpdate">Принудительно загрузить список заново</param>
        /// <returns>Краткий список продуктов</returns>
        public async Task<List<ProductMini>> LoadMiniProducts(bool isMustUpdate = false)
        {
            // Only one caller at a time builds or reads the list. The release in finally still
            // runs on an early return or an exception.
            await this._getMiniProductsSyncLock.WaitAsync();
            try
            {
                // Products are refreshed before the cache check on every call, because the filters
                // below compare against the products manager's lists.
                await this._productsManager.GetProductsAsync(false);
                if (this._miniProducts != null && !isMustUpdate)
                {
                    return this._miniProducts;
                }
                List<ProductMini> list = new List<ProductMini>();
                MiniProductListResponse miniProductListResponse = await this._eribRequestManager.MiniProductList();
                // Status codes 0 and 4 are both accepted. Any other code is shown to the user and
                // returns null without replacing the cache.
                if (miniProductListResponse.Status.Code != 0 && miniProductListResponse.Status.Code != 4)
                {
                    this._statusMessageService.SetDataToShow(miniProductListResponse.Status);
                    return null;
                }
                List<ProductMini> source2 = (miniProductListResponse.Cards != null) ? Enumerable.ToList<ProductMini>(miniProductListResponse.Cards) : null;
                if (source2 != null)
                {
                    foreach (ProductMini current in source2)
                    {
                        // The "card:" prefix builds the same ProductId form that the filter below
                        // matches against the products manager's cards.
                        current.ProductId = "card:" + current.Id;
                        current.ProductType = ProductType.cards;
                    }
                    List<Card> source = this._productsManager.GetCardsWithBlocked();
                    // Only cards that are active in the products manager's list, blocked ones
                    // included, are kept. Among those, credit-type cards are then flagged with
                    // IsCredit.
                    source2 = source2.Where((ProductMini x) => source.Any((Card y) => y.State.Value == CardState.active && y.ProductId == x.ProductId)).ToList<ProductMini>();
                    source2.Where((ProductMini x) => source.Any((Card y) => y.Type.Value == CardType.credit && y.ProductId == x.ProductId)).Apply(delegate(ProductMini x)
                    {
                        x.IsCredit = true;
                    });
                    list.AddRange(source2);
                }
                List<ProductMini> list2 = (miniProductListResponse.Accounts != null) ? Enumerable.ToList<ProductMini>(miniProductListResponse.Accounts) : null;
                if (list2 != null)
                {
                    // The iq fields targets and list are assigned before the Where calls that are
                    // given its bsw and bsx delegates.
                    AlfManager.iq iq = new AlfManager.iq();
                    foreach (ProductMini current2 in list2)
                    {
                        current2.ProductId = "account:" + current2.Id;
                        current2.ProductType = ProductType.accounts;
                    }
                    // A null target list becomes an empty list.
                    iq.targets = await this._productsManager.LoadTargets(false) ?? new List<Target>();
                    // Both filtered account sets are appended in turn. The second filter replaces
                    // list2 before it is added.
                    list.AddRange(Enumerable.Where<ProductMini>(list2, new Func<ProductMini, bool>(iq.bsw)));
                    iq.list = this._productsManager.GetAccounts();
                    list2 = Enumerable.ToList<ProductMini>(Enumerable.Where<ProductMini>(list2, new Func<ProductMini, bool>(iq.bsx)));
                    list.AddRange(list2);
                }
                List<ProductMini> list3 = (miniProductListResponse.ImAccounts != null) ? Enumerable.ToList<ProductMini>(miniProductListResponse.ImAccounts) : null;
                if (list3 != null)
                {
                    foreach (ProductMini current3 in list3)
                    {
                        current3.ProductId = "im-account:" + current3.Id;
                        current3.ProductType = ProductType.ima;
                    }
                    List<ImAccount> imAccounts = this._productsManager.GetImAccounts();
                    // Only metal accounts in the opened state are kept.
                    list3 = list3.Where((ProductMini x) => imAccounts.Any((ImAccount y) => y.State.Value == IMAState.opened && y.ProductId == x.ProductId)).ToList<ProductMini>();
                    list.AddRange(list3);
                }
                foreach (ProductMini current4 in list)
                {
                    double balanceInDouble;
                    // The balance is parsed with Russian culture rules, so a comma is the decimal
                    // separator. If parsing fails, BalanceInDouble is set to 0.
                    double.TryParse(current4.Balance.Trim(), NumberStyles.Any, new CultureInfo("RU-ru"), out balanceInDouble);
                    current4.BalanceInDouble = balanceInDouble;
                }
                // The cache is set only after a successful load, so a failed call leaves the
                // earlier list in place.
                this._miniProducts = list;
                return list;
            }
            finally
            {
                this._getMiniProductsSyncLock.Release();
            }
        }

        /// <summary>
        /// Возвращает общую сумму расходов за текущий месяц
        /// </summary>
        /// <returns>Сумма расходов за текущий месяц</returns>
        public async Task<Money> LoadExpensesForCurrentMonth(bool isMustUpdate = false)
        {
            if (this._expensesForCurrentMonth != null && !isMustUpdate)
            {
                return this._expensesForCurrentMonth;
            }
            DateTime now = DateTime.Now;
            // The period runs from day 1 of the current month, at the current time of day, to now.
            // For example, on day 17, AddDays(-16) moves back to day 1.
            AlfFinancesOperationCategoriesResponse alfFinancesOperationCategoriesResponse2 = await this._eribRequestManager.AlfFinancesOperationCategories(DateTime.Now.AddDays(-now.Day + 1), DateTime.Now, true, true);
            if (alfFinancesOperationCategoriesResponse2.Status.Code != 0)
            {
                // A failed status is shown to the user and returns null, leaving any earlier
                // cached value untouched.
                this._statusMessageService.SetDataToShow(alfFinancesOperationCategoriesResponse2.Status);
                return null;
            }
            if (alfFinancesOperationCategoriesResponse2.Categories != null)
            {
                // Each category's amount counts by its absolute value, so a category of -500 and
                // one of 300 give a total of 800.
                double totalAmount = Math.Abs(alfFinancesOperationCategoriesResponse2.Categories.Sum((AlfCategory x) => Math.Abs(x.NationalSum.Amount)));
                this._expensesForCurrentMonth = new Money
                {
                    Amount = totalAmount,
                    Currency = new Currency
                    {
                        Code = "RUB"
                    }
                };
            }
            // When Categories is null, this returns the earlier cached value, or null if there is
            // none.
            return this._expensesForCurrentMonth;
        }

        /// <summary>
        /// Passes straight through to LoadMiniProducts, so it shares the same cache and lock.
        /// </summary>
        public async Task<List<ProductMini>> GetMiniProducts(bool isMustUpdate = false)
        {
            return await this.LoadMiniProducts(isMustUpdate);
        }
        #endregion
    }
}
