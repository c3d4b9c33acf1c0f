using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jaltario.Api.Portable.Interfaces;
using Jaltario.Common;
using Jaltario.Common.Configuration;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core.Interfaces;
using Jaltario.DepositOpening;
using Jaltario.Payments;
using Jaltario.RequestManagers.Erib;
using Jaltario.Api.Portable.Managers;
using Jaltario.CardAbonement;
using Jaltario.Core.Models;
using Jaltario.Core;
using System.Dynamic;
using System.Threading;

namespace Jaltario.Common.Managers
{
    public partial class ProductDetailsManager : IProductDetailsManager, IDisposable, ICleanable
    {
        private readonly IStatusMessageService _statusMessageService;
        private readonly IEribRequestManager _eribRequestManager;
        private readonly IAppConfigurations _appConfigurations;
        private readonly IUserConfigurations _userConfigurations;

        private bool _creditCardDebtInfo
        {
            get { return _appConfigurations.CreditCardDebtInfo && (bool)_userConfigurations.CreditCardDebtInfoPermission; }
        }

        private readonly SemaphoreSlim _getDetailsSyncLock;
        private readonly SemaphoreSlim _getDeliveryCardDetailsSyncLock;
        private readonly SemaphoreSlim _getOperationsSyncLock;

        public ProductDetailsManager(IStatusMessageService statusMessageService,
            IEribRequestManager eribRequestManager,
            IUserConfigurations userConfigurations,
            IAppConfigurations appConfigurations)
        {
            _statusMessageService = statusMessageService;
            _eribRequestManager = eribRequestManager;
            _appConfigurations = appConfigurations;
            _userConfigurations = userConfigurations;

            _getDetailsSyncLock = new SemaphoreSlim(1, 1);
            _getDeliveryCardDetailsSyncLock = new SemaphoreSlim(1, 1);
            _getOperationsSyncLock = new SemaphoreSlim(1, 1);

            _details = new Dictionary<string, List<string>>();
            _rawDetails = new Dictionary<string, object>();
            _deliveryCardDetails = new Dictionary<string, DetailInfoDeliveryCardResponse>();
            _operations = new Dictionary<string, List<ProductOperationViewModel>>();
        }

        #region Details

        /// <summary>
        /// Returns the cached list when present; otherwise loads it. With isMustUpdate the cache is
        /// reloaded first and the fresh entry returned. Loading a product whose type has no case
        /// stores an empty list.
        /// </summary>
        public async Task<List<string>> GetDetails(IProduct product, bool isMustUpdate = false)
        {
            if (!_details.ContainsKey(product.ProductId))
            {
                List<string> result = await LoadDetails(product);

                return result;
            }

            if (isMustUpdate)
            {
                List<string> result = await LoadDetails(product);

                return _details[product.ProductId];
            }

            return _details[product.ProductId];
        }

        /// <summary>
        /// Returns whatever the last detail load stored for this product (CardDetail, AccountDetail
        /// or LoanDetail), or null if nothing was loaded yet. The caller must cast to the type
        /// matching the product.
        /// </summary>
        public object GetRawDetails(IProduct product)
        {
            object result = null;
            _rawDetails.TryGetValue(product.ProductId, out result);

            return result;
        }

        /// <summary>
        /// Serialized by _getDetailsSyncLock so only one detail load runs at a time. The lock is
        /// released only after the result is stored, so an exception from a request leaves the
        /// semaphore taken and every later call waits forever.
        /// </summary>
        private async Task<List<string>> LoadDetails(IProduct product)
        {
            await _getDetailsSyncLock.WaitAsync();

            List<string> result = new List<string>();
            StandardResponse<CardProductResponse> responseCards;
            StandardResponse<LoanResponse> responseLoans;
            StandardResponse<AccountsResponse> responseAccounts;
            StandardResponse<TargetResponse> responseTargets;
            Card tmpCard;
            Loan tmpLoan;
            Account tmpAccount;
            Target tmpTarget;
            switch (product.ProductType)
            {
                case ProductType.card:
                    responseCards = await _eribRequestManager.SendShortCardsInfo();
                    // The short-info response is cast to the concrete product type; if the cast
                    // fails, the detail method receives null and dereferences it.
                    tmpCard = responseCards.ProductsInfo as Card;
                    // An additional card is unwrapped to its underlying Card before the detail
                    // request is built.
                    result = await GetCardsDetails(tmpCard is AdditionalCard ? ((AdditionalCard)tmpCard).Card : tmpCard);

                    // The available-for-purchases line is appended after the card lines, so it
                    // always comes last in the list.
                    if (responseCards != null && responseCards.ProductsInfo.ClientInfo != null && responseCards.ProductsInfo.ClientInfo.AvailableLimit != null)
                        result.Add($"{LocalizeStrings.Get("Доступно под покупки") }: {responseCards.ProductsInfo.ClientInfo.AvailableLimit}");
                    break;
                case ProductType.loan:
                    responseLoans = await _eribRequestManager.SendShortLoansInfo();
                    tmpLoan = responseLoans.ProductsInfo as Loan;
                    result = await GetLoansDetails(tmpLoan);
                    break;
                case ProductType.account:
                    responseAccounts = await _eribRequestManager.SendShortAccountsInfo();
                    tmpAccount = responseAccounts.ProductsInfo as Account;
                    result = await GetAccountsDetails(tmpAccount);
                    break;
                case ProductType.target:
                    responseTargets = await _eribRequestManager.SendShortTargetsInfo();
                    tmpTarget = responseTargets.ProductsInfo as Target;
                    result = await GetTargetsDetails(tmpTarget);
                    break;
            }

            // A detail method may return null on bad data; that null is still cached, so later
            // calls without isMustUpdate return null rather than retrying.
            AddOrUpdateObject(_details, product.ProductId, result);
            _getDetailsSyncLock.Release();

            return _details[product.ProductId];
        }

        private async Task<List<string>> GetCardsDetails(Card product)
        {
            // The short detail is always requested first and cached raw, so GetRawDetails has data
            // even when the full request below is skipped.
            DetailInfoResponse<CardDetail> detailInfoResponse = await _eribRequestManager.SendDetailCardInfo(product, product.AdditionalCardType);

            CardDetail tmp = detailInfoResponse.Detail;

            AddOrUpdateObject(_rawDetails, product.ProductId, tmp);

            // The full request is made only when the feature toggle is on and the card is neither
            // awaiting delivery nor being reissued.
            bool reqFullInfo = CrossToggled.GetInstance().IsProductsFullToggleOn && (product.State.Value != CardState.delivery) && (product.State.Value != CardState.replenishment);

            if (reqFullInfo && product.Type.Value == CardType.credit)
            {
                detailInfoResponse = await _eribRequestManager.SendDetailCardInfoFull(product, product.AdditionalCardType);

                tmp = detailInfoResponse.Detail;

                // The full response's manage type is overwritten with the one from the product
                // list before the detail replaces the cached raw object.
                tmp.CreditType.ManageType.Value = product.CreditType.ManageType.Value;
                AddOrUpdateObject(_rawDetails, product.ProductId, tmp);
            }

            // Checked after both requests, so only the last response decides whether the data is
            // usable.
            if (IsBadData(detailInfoResponse))
            {
                return null;
            }

            // Must run before formatting so that the amounts shown are positive and the cash limit
            // has a fallback.
            CorrectCardData(tmp, product);

            List<string> result = GetFullInfoCard(tmp, product);

            return result;
        }

        private async Task<List<string>> GetAccountsDetails(Account product)
        {
            DetailInfoResponse<AccountDetail> detailInfoResponse = await _eribRequestManager.SendDetailAccountInfo(product);

            if (IsBadData(detailInfoResponse))
            {
                return null;
            }

            AccountDetail tmp =  detailInfoResponse.Detail;

            AddOrUpdateObject(_rawDetails, product.ProductId, tmp);

            List<string> result = GetFullInfoAccount(tmp, product);

            return result;
        }

        private async Task<List<string>> GetLoansDetails(Loan product)
        {
            DetailInfoResponse<LoanDetail> detailInfoResponse = await _eribRequestManager.SendDetailLoadInfo(product, product.CreditType);

            if (IsBadData(detailInfoResponse))
            {
                return null;
            }

            LoanDetail tmp = detailInfoResponse.Detail;

            AddOrUpdateObject(_rawDetails, product.ProductId, tmp);

            List<string> result = GetFullInfoLoan(tmp, product);

            return result;
        }

        private async Task<List<string>> GetTargetsDetails(Target product)
        {
            DetailInfoResponse<AccountDetail> detailInfoResponse = await _eribRequestManager.SendDetailTargetInfo(product);

            if (IsBadData(detailInfoResponse))
            {
                return null;
            }

            AccountDetail tmp = detailInfoResponse.Detail;

            AddOrUpdateObject(_rawDetails, product.ProductId, tmp);

            List<string> result = GetFullInfoTarget(tmp);

            return result;
        }

        /// <summary>
        /// Shows the server status to the user whenever the code is non-zero, but only a missing
        /// Detail counts as bad data; a non-zero status with a detail still proceeds.
        /// </summary>
        private bool IsBadData<T>(DetailInfoResponse<T> detailInfoResponse)
        {
            if (detailInfoResponse.Status.Code != 0) {
                _statusMessageService.SetDataToShow(detailInfoResponse.Status);
            }

            return detailInfoResponse.Detail == null;
        }

        /// <summary>
        /// Normalizes signs: minimum, mandatory, on-report and overdue amounts are made absolute,
        /// e.g. -1500 becomes 1500. When a mandatory payment is present it replaces MinPayment.
        /// </summary>
        private static void CorrectCardData(CardDetail data, IProduct card)
        {
            // Runs before the null-conditional below, so data must not be null here.
            if (data.AvailableCashLimit == null)
            {
                data.AvailableCashLimit = card.Balance;
            }

            CreditType creditType = data?.CreditType;
            if (creditType == null)
            {
                return;
            }

            if (creditType.MinPayment != null)
            {
                creditType.MinPayment.Amount = Math.Abs(creditType.MinPayment.Amount);
            }

            var info = creditType.DebtInfoResult?.DebtInfo;
            if (info == null)
            {
                return;
            }

            if (info.MandatoryPaymentPAN != null)
            {
                info.MandatoryPaymentPAN.Amount = Math.Abs(info.MandatoryPaymentPAN.Amount);
                creditType.MinPayment = creditType.DebtInfoResult.DebtInfo.MandatoryPaymentPAN;
            }

            if (info.MandPaymOnReport != null)
            {
                info.MandPaymOnReport.Amount = Math.Abs(info.MandPaymOnReport.Amount);
            }

            if (info.OvdAmount != null)
            {
                info.OvdAmount.Amount = Math.Abs(info.OvdAmount.Amount);
            }
        }

        private List<string> GetFullInfoCard(CardDetail tmp, Card tmpCard)
        {
            List<string> fullList = new List<string>();

            if (tmp.VirtualCard != null)
            {
                AddParamToList(LocalizeStrings.Get("Номер карты"), tmp.VirtualCard.CardNumber, ref fullList);

                if (!string.IsNullOrEmpty(tmp.VirtualCard.ExpireDate))
                {
                    string expDate = tmp.VirtualCard.ExpireDate;
                    // The virtual card date arrives as two-digit year then month; e.g. "2703"
                    // becomes "03/2027", which the parse below accepts.
                    tmp.ExpireDate = expDate.Substring(2, 2) + "/20" + expDate.Substring(0, 2);
                }
            }

            if (!string.IsNullOrEmpty(tmp.ExpireDate))
            {
                
                // A parsed month/year is shown as the last day of that month, e.g. "03/2027" gives
                // "31.03.2027"; anything unparsable is shown as received.
                if (DateTime.TryParseExact(tmp.ExpireDate, "MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out DateTime expDateTime))
                {
                    DateTime expTime = new DateTime(expDateTime.Year, expDateTime.Month, DateTime.DaysInMonth(expDateTime.Year, expDateTime.Month));
                    AddParamToList(LocalizeStrings.Get("Действует до"), expTime.ToString("dd.MM.yyyy"), ref fullList);
                }
                else
                {
                    AddParamToList(LocalizeStrings.Get("Действует до"), tmp.ExpireDate, ref fullList);
                }
            }

            if (tmpCard.AdditionalCardType.Value != AdditionalCardType.primary)
            {
                AddParamToList(LocalizeStrings.Get("Тип карты"), "Доп. карта", ref fullList);
            }
            else
            {
                AddParamToList(LocalizeStrings.Get("Тип карты"), tmpCard.UpperTypeString, ref fullList);
            }
            AddParamToList(LocalizeStrings.Get("Номер счета"), tmp.AccountNumber, ref fullList);

            if (tmpCard.State.Value != CardState.replenishment && tmpCard.State.Value != CardState.delivery)
            {
                AddParamToList(LocalizeStrings.Get("Отделение, в котором была выдана карта"), tmp.OfficeName, ref fullList);
            }

            // Status is shown only for states that are not already implied by the screen (active,
            // delivery, reissue).
            if (tmpCard.State.Value != CardState.active && tmpCard.State.Value != CardState.delivery && tmpCard.State.Value != CardState.replenishment)
            {
                AddParamToList(LocalizeStrings.Get("Статус"), GetCardStateString(tmpCard.State.Value), ref fullList);
            }

            if (tmpCard.State.Value == CardState.blocked)
            {
                AddParamToList(LocalizeStrings.Get("Заблокированные средства"), tmp.PurchaseLimit, ref fullList);
            }
            else if (tmp.CreditType != null)
            {
                if (tmpCard.Type.Value == CardType.credit)
                {
                    double ownSum = 0;

                    if (tmp.CreditType.OwnSum != null)
                    {
                        ownSum = tmp.CreditType.OwnSum.Amount;
                    }

                    // When debt info is enabled by both app and user settings, limit, debt and
                    // minimum payment are omitted here and only positive own funds are listed.
                    if (!_creditCardDebtInfo)
                    {
                        AddParamToList(LocalizeStrings.Get("Кредитный лимит"), tmp.CreditType.Limit, ref fullList);
                        AddParamToList(ownSum >= 0 ? LocalizeStrings.Get("Cобственные средства") : LocalizeStrings.Get("Задолженность"), tmp.CreditType.OwnSum, ref fullList);
                        AddParamToList(LocalizeStrings.Get("Минимальный платеж"), tmp.CreditType.MinPayment, ref fullList);
                    }
                    else
                    {
                        // Epsilon excludes zero, so an own sum of exactly 0 adds no line.
                        if (ownSum > Double.Epsilon)
                        {
                            AddParamToList(LocalizeStrings.Get("Cобственные средства"), tmp.CreditType.OwnSum, ref fullList);
                        }
                    }
                }
            }

            return fullList;
        }

        private List<string> GetFullInfoAccount(AccountDetail tmp, Account product)
        {
            List<string>  fullList = new List<string>();

            // The account number comes from the product, not the detail response.
            string tmpNum = AccountNumberHelper.Formated(product.NumberNative, false);

            AddParamToList(LocalizeStrings.Get("Номер счета"), tmpNum, ref fullList);

            if (!string.IsNullOrEmpty(tmp.ChargeForPeriod))
            {
                AddParamToList(LocalizeStrings.Get("Сумма начисленных процентов"), tmp.ChargeForPeriod, ref fullList, " " + product.Balance?.Currency);
            }

            AddParamToList(LocalizeStrings.Get("Процентная ставка"), tmp.InterestRate, ref fullList, " % " + LocalizeStrings.Get("годовых"));

            AddParamToList(LocalizeStrings.Get("Доступно для снятия"), tmp.MaxSumWrite, ref fullList);
            AddParamToList(LocalizeStrings.Get("Название вклада"), tmp.Description, ref fullList);

            string periodToParam = tmp.Period?.ToStringPresent() ?? LocalizeStrings.Get("Бессрочный");
            AddParamToList(LocalizeStrings.Get("Срок вклада"), periodToParam, ref fullList);

            AddParamToList(LocalizeStrings.Get("Неснижаемый остаток"), tmp.IrreducibleAmt, ref fullList);

            AddParamToList(LocalizeStrings.Get("Возможность продления вклада"), (tmp.Prolongation != null && tmp.Prolongation == true) ? "Да" : "Нет", ref fullList);

            if (!string.IsNullOrEmpty(tmp.PercentCard))
            {
                string tmpNumClear = tmp.PercentCard.Replace(" ", "");

                // Numbers longer than 8 digits after removing spaces are masked to the last four,
                // e.g. "1234 5678 9012 3456" becomes "**** 3456".
                if (tmpNumClear.Length > 8)
                {
                    string tmpNumAfter = "**** " + tmpNumClear.Substring(tmpNumClear.Length - 4, 4);

                    AddParamToList(LocalizeStrings.Get("Номер карты для перечисления процентов"), tmpNumAfter, ref fullList);
                }
                else
                {
                    AddParamToList(LocalizeStrings.Get("Номер карты для перечисления процентов"), tmp.PercentCard, ref fullList);
                }
            }
            else if (!string.IsNullOrEmpty(tmp.PercentAcc))
            {
                string tmpNumClear = tmp.PercentAcc.Replace(" ", "");

                if (tmpNumClear.Length >= 10)
                {
                    // Each insert shifts later positions, giving groups of 5, 3, 1 and the rest;
                    // e.g. "40817810099910004312" becomes "40817 810 0 999100043 12"... positions
                    // count from the already-spaced string.
                    string tmpNumStr = tmpNumClear.Insert(5, " ").Insert(9, " ").Insert(11, " ");
                    AddParamToList(LocalizeStrings.Get("Номер счета для перечисления процентов"), tmpNumStr, ref fullList);
                }
                else
                {
                    AddParamToList(LocalizeStrings.Get("Номер счета для перечисления процентов"), tmp.PercentAcc, ref fullList);
                }
            }
            else
            {
                AddParamToList(LocalizeStrings.Get("Порядок уплаты процентов"), LocalizeStrings.Get("На данный вклад"), ref fullList);
            }

            // A missing open date yields null, and AddParamToList skips null values, so the line
            // is simply left out.
            AddParamToList(LocalizeStrings.Get("Дата открытия"), tmp.Open?.Value.ToString("dd MMM. yyyy"), ref fullList);

            if (product.State.Value != AccountState.CLOSED)
            {
                // With no period the deposit is open-ended, so "indefinite" is shown instead of
                // the close date.
                if (tmp.Period == null) {
					AddParamToList(LocalizeStrings.Get("Дата закрытия"), LocalizeStrings.Get("Бессрочный"), ref fullList);
				} else {
					AddParamToList(LocalizeStrings.Get("Дата закрытия"), tmp.Close?.Value.ToString("dd MMM. yyyy"), ref fullList);
				}
            }

            return fullList;
        }

        private static List<string> GetFullInfoTarget(AccountDetail accountDetail)
        {
            List<string> fullList = new List<string>();

            if ( accountDetail == null )
            {
                return fullList;
            }

            AddParamToList(LocalizeStrings.Get("Процентная ставка"), accountDetail.InterestRate, ref fullList, " % " + LocalizeStrings.Get("годовых"));

            AddParamToList(LocalizeStrings.Get("Доступно для снятия"), accountDetail.MaxSumWrite, ref fullList);

            AddParamToList(LocalizeStrings.Get("Название вклада"), accountDetail.Description, ref fullList);

            AddParamToList(LocalizeStrings.Get("Неснижаемый остаток"), accountDetail.IrreducibleAmt, ref fullList);

            AddParamToList(LocalizeStrings.Get("Возможность продления вклада"), (accountDetail.Prolongation != null && accountDetail.Prolongation == true) ? "Да" : "Нет", ref fullList);

            AddParamToList(LocalizeStrings.Get("Номер счета для перечисления процентов"), accountDetail.PercentAcc, ref fullList);

            AddParamToList(LocalizeStrings.Get("Дата открытия"), accountDetail.Open?.Value.ToString("dd MMM. yyyy"), ref fullList);

            if (accountDetail.Period == null)
            {
                return fullList;
            }

            var closeData = accountDetail.Close?.Value;

            // A close date 50 or more years ahead is treated as open-ended.
            if (closeData != null && closeData >= DateTime.Now.AddYears(50))
            {
                AddParamToList(LocalizeStrings.Get("Дата закрытия"), LocalizeStrings.Get("Бессрочный"), ref fullList);
            }
            else
            {
                AddParamToList(LocalizeStrings.Get("Дата закрытия"), accountDetail.Close?.Value.ToString("dd MMM. yyyy"), ref fullList);
            }

            return fullList;
        }

        private List<string> GetFullInfoLoan(LoanDetail tmp, Loan tmpLoan)
        {
            // When the detail carries a balance, the loan in the product list is updated in place
            // and refreshed so other views show the new figures.
            if (tmp?.BalanceAmount != null)
            {
                tmpLoan.Balance = tmp.BalanceAmount;
                tmpLoan.NextPayDate = tmp.NextPayDate;
                tmpLoan.NextPayAmount = tmp.NextPayAmount;

                tmpLoan.Refresh();
            }

            List<string> fullList = new List<string>();

            // tmp is dereferenced here without the null check used above, so a null detail throws.
            AddParamToList(LocalizeStrings.Get("Оплачено"), tmp.DoneAmount, ref fullList);
            string rate = tmp.Rate ?? tmp.DetailExtra?.Rate;
            string tmpNum = AccountNumberHelper.Formated(tmp.AccountNumber, false);

            AddParamToList(LocalizeStrings.Get("Cтавка"), rate, ref fullList, "%");
            AddParamToList(LocalizeStrings.Get("Тип кредита"), tmp.Description, ref fullList);
            AddParamToList(LocalizeStrings.Get("Срок кредита"), tmp.TermDuration, ref fullList);
            AddParamToList(LocalizeStrings.Get("Способ погашения"), tmp.RepaymentMethod, ref fullList);
            AddParamToList(LocalizeStrings.Get("Номер счета"), tmpNum, ref fullList);
            AddParamToList(LocalizeStrings.Get("Номер договора"), tmp.AgreementNumber, ref fullList);
            AddParamToList(LocalizeStrings.Get("Заемщик"), tmp.BorrowerFullName, ref fullList);
            AddParamToList(LocalizeStrings.Get("Роль заемщика"), tmp.PersonRole, ref fullList);
            AddParamToList(LocalizeStrings.Get("Место оформления"), tmp.Address, ref fullList);

            AddParamToList(LocalizeStrings.Get("Дата открытия кредита"), tmp.TermStart?.Value.ToString("dd MMM. yyyy"), ref fullList);
            AddParamToList(LocalizeStrings.Get("Дата закрытия кредита"), tmp.TermEnd?.Value.ToString("dd MMM. yyyy"), ref fullList);

            // Writes back into the detail object cached in _rawDetails, preferring the product
            // amount over the original amount from the extra block.
            tmp.Amount = tmpLoan.Amount ?? tmp.DetailExtra?.OrigianlAmount;

            return fullList;
        }

        /// <summary>
        /// OpenDate and, for closed accounts, CloseDate are read with .Value and must be set.
        /// </summary>
        private List<string> GetFullInfoIma(ImAccount tmp)
        {
            List<string> fullList = new List<string>();

            AddParamToList(LocalizeStrings.Get("Баланс"), tmp.Balance, ref fullList);
            AddParamToList(LocalizeStrings.Get("Номер счета"), tmp.Number, ref fullList);
            AddParamToList(LocalizeStrings.Get("Дата открытия"), tmp.OpenDate.Value.ToString("dd MMM. yyyy"), ref fullList);

            if (tmp.State.Value == IMAState.closed)
            {
                AddParamToList(LocalizeStrings.Get("Дата закрытия"), tmp.CloseDate.Value.ToString("dd MMM. yyyy"), ref fullList);
            }

            return fullList;
        }
        #endregion

        #region DeliveryCardDetails

        /// <summary>
        /// The whole check-and-load runs under _getDeliveryCardDetailsSyncLock; an exception from
        /// the request leaves it held.
        /// </summary>
        public async Task<DetailInfoDeliveryCardResponse> GetDeliveryCardDetails(string id, bool isMustUpdate = false)
        {
            await _getDeliveryCardDetailsSyncLock.WaitAsync();

            if (!_deliveryCardDetails.ContainsKey(id))
            {
                DetailInfoDeliveryCardResponse result = await _eribRequestManager.SendDetailDeliveryStatus(id);
                AddOrUpdateObject(_deliveryCardDetails, id, result);
            }
            else
            {
                if (isMustUpdate)
                {
                    DetailInfoDeliveryCardResponse result = await _eribRequestManager.SendDetailDeliveryStatus(id);
                    AddOrUpdateObject(_deliveryCardDetails, id, result);
                }
            }

            _getDeliveryCardDetailsSyncLock.Release();

            return _deliveryCardDetails[id];
        }
        #endregion

        #region Payment

        public async Task<ProductBankDetails> GetBankDetails(IProduct product)
        {
            // A product that is not a ChangeAliasSource is passed on as null.
            ChangeAliasSource source = product as ChangeAliasSource;
            StandardResponse<ProductBankDetails> details = await _eribRequestManager.SendLoanBankDetails(source);

            return details.ProductsInfo;
        }
        #endregion

        #region Operations

        /// <summary>
        /// The lock taken here is released by LoadOperations on the load paths and by the line
        /// below on the cached path, so each path releases exactly once.
        /// </summary>
        public async Task<List<ProductOperationViewModel>> GetOperations(IProduct product, bool isMustUpdate = false)
        {
            await _getOperationsSyncLock.WaitAsync();
            if (!_operations.ContainsKey(product.ProductId))
            {
                var result = await LoadOperations(product);

                return result;
            }

            if (isMustUpdate)
            {
                var result = await LoadOperations(product);

                return result;
            }

            _getOperationsSyncLock.Release();

            return _operations[product.ProductId];
        }

        private async  Task<List<ProductOperationViewModel>> LoadOperations(IProduct product)
        {
            LastOperationsListResponse lastOperations = await _eribRequestManager.SendLastOperationsList((ILastOperation)product);
            // Only the first three operations are kept.
            _operations[product.ProductId] = GetOperationsList(lastOperations.ProductOperation, 3);

            _getOperationsSyncLock.Release();

            return _operations[product.ProductId];
        }

        private static List<ProductOperationViewModel> GetOperationsList(CardsAccsAbstractResponse data, int count, bool withTime = true)
        {
            List<ProductOperationViewModel> result = new List<ProductOperationViewModel>();

            if (data.Operations == null)
            {
                return result;
            }

            // Operations are taken in the order the server returns them, up to count.
            for (int i = 0; i < Math.Min(count, data.Operations.Length); ++i)
            {
                DateTime tmpDate = data.Operations[i].Date.Value;

                string dateStr;

                // An operation dated today shows "today"; one whose date plus one day equals today
                // would be yesterday, but this checks minus one day, so it matches operations
                // dated tomorrow.
                if (tmpDate.Date.Equals(DateTime.Now.Date))
                {
                    dateStr = LocalizeStrings.Get("Сегодня");
                }
                else if (tmpDate.AddDays(-1).Date.Equals(DateTime.Now.Date))
                {
                    dateStr = LocalizeStrings.Get("Вчера");
                }
                else
                {
                    dateStr = tmpDate.ToString("dd.MM.yyyy");
                }

                if (withTime)
                    dateStr = dateStr + tmpDate.ToString(" " + LocalizeStrings.Get("в") + " HH:mm");

                string minus = "";
                string plus = "";

                // Negative sums fill SumMinus, zero and positive fill SumPlus; a missing sum
                // leaves both empty.
                if (data.Operations[i].Sum != null)
                {
                    if (data.Operations[i].Sum.Amount < 0)
                    {
                        minus = data.Operations[i].Sum.ToString();
                    }
                    else
                    {
                        plus = data.Operations[i].Sum.ToString();
                    }
                }

                result.Add(new ProductOperationViewModel {
                    Date = dateStr,
                    Description = data.Operations[i].Description.Trim(),
                    SumPlus = plus,
                    SumMinus = minus
                });
            }

            return result;
        }
        #endregion

        #region EditProductName

        /// <summary>
        /// An unlisted product type leaves request null and it is still sent.
        /// </summary>
        public async Task<bool> EditProductName(ProductType type, string id, string newName)
        {
            ChangeProductNameRequest request = null;
            switch (type)
            {
                case ProductType.card:
                    request = new ChangeProductNameRequest(CardRequestObject.RequestType.EditFavouriteName, id, newName);
                    break;
                case ProductType.account: 
                case ProductType.target:
                    request = new ChangeProductNameRequest(AccountMobRequest.RequestType.EditFavouriteNameAccount, id,newName);
                    break;
                case ProductType.loan:
                    request = new ChangeProductNameRequest(CreditMobRequestObject.RequestType.EditFavouriteNameCredit, id, newName);
                    break;
                case ProductType.imAccount:
                    request = new ChangeProductNameRequest(MetallRequest.RequestType.EditFavouriteNameMetall, id, newName);
                    break;
            }

            var response = await _eribRequestManager.SendChangeProductName(request);
            return response.IsSuccessfull;
        }

        #endregion

        private static string GetCardStateString(CardState state)
        {
            switch (state)
            {
                case CardState.active:
                    return LocalizeStrings.Get("Активная");
                case CardState.closed:
                    return LocalizeStrings.Get("Закрытая");
                case CardState.replenishment:
                    return LocalizeStrings.Get("Запрошен перевыпуск");
                case CardState.ordered:
                    return LocalizeStrings.Get("Карточка заказана в ПЦ");
                case CardState.delivery:
                    return LocalizeStrings.Get("Подлежит выдаче");
                case CardState.blocked:
                    return LocalizeStrings.Get("Заблокирована");
                case CardState.changing:
                    return LocalizeStrings.Get("Изменение параметров карты в ПЦ");
                case CardState.unknown:
                    return LocalizeStrings.Get("Неизвестно");
                default: return "";
            }
        }

        /// <summary>
        /// Values that are null, empty or whitespace after trimming are skipped, so optional fields
        /// never produce an empty line.
        /// </summary>
        private static void AddParamToList(string name, object value, ref List<string> list)
        {
            string val = value?.ToString()?.Trim();
            if (val?.Length > 0)
            {
                list.Add($"{name}: {val}");
            }
        }

        /// <summary>
        /// Same skip rule; the suffix is appended only when a value is shown.
        /// </summary>
        private static void AddParamToList(string name, object value, ref List<string> list, string more)
        {
            string val = value?.ToString()?.Trim();
            if (val?.Length > 0)
            {
                list.Add($"{name}: {val}{more}");
            }
        }

        public void Dispose()
        {
            _getDetailsSyncLock.Dispose();
            _getOperationsSyncLock.Dispose();
        }

        /// <summary>
        /// Clears every cache, so the next request for any product goes to the server again.
        /// </summary>
        public void Clean(CleaningState state)
        {
            _deliveryCardDetails?.Clear();
            _details?.Clear();
            _operations?.Clear();
            _rawDetails?.Clear();
            _operations?.Clear();
        }
    }
}
