/*
 * Keeps per-product caches and turns detail responses for cards, deposit and target accounts,
 * loans and metal accounts into lists of localized "label: value" rows for display. Four
 * dictionaries keyed by product id hold the formatted rows, the raw responses, delivery-card
 * details and operation lists. GetRawDetails reads the raw cache, and Clean empties every cache so
 * later lookups miss. Each GetFullInfo builder sends its rows through AddParamToList, which drops
 * empty values, so a row appears only when its data is present. GetOperationsList turns an
 * operations response into view models with relative date labels and split plus or minus sums.
 */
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

        /// <summary>
        /// True only when the application-wide flag is on and the user's permission is true. It
        /// switches GetFullInfoCard between the full credit block (limit, own funds or debt,
        /// minimum payment) and a single own-funds row.
        /// </summary>
        private bool _creditCardDebtInfo
        {
            get { return _appConfigurations.CreditCardDebtInfo && (bool)_userConfigurations.CreditCardDebtInfoPermission; }
        }

        /// <summary>
        /// Each semaphore starts at one with a maximum of one, so it works as an async-capable
        /// mutex: at most one caller holds it at a time.
        /// </summary>
        private readonly SemaphoreSlim _getDetailsSyncLock;
        private readonly SemaphoreSlim _getDeliveryCardDetailsSyncLock;
        private readonly SemaphoreSlim _getOperationsSyncLock;

        /// <summary>
        /// All four caches are keyed by IProduct.ProductId. A duplicate id shares one entry.
        /// </summary>
        private readonly Dictionary<string, List<string>> _details;
        private readonly Dictionary<string, object> _rawDetails;
        private readonly Dictionary<string, DetailInfoDeliveryCardResponse> _deliveryCardDetails;
        private readonly Dictionary<string, List<ProductOperationViewModel>> _operations;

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
        /// Returns the cached raw response for the product, or null when no entry exists. The
        /// product itself must not be null, because its ProductId is read directly.
        /// </summary>
        public object GetRawDetails(IProduct product)
        {
            object result = null;
            _rawDetails.TryGetValue(product.ProductId, out result);

            return result;
        }

        /// <summary>
        /// Has a side effect even on success: any non-zero status code is passed to the status
        /// message service. The result is true only when Detail is null, so a response with a
        /// non-zero status that still carries a detail counts as usable.
        /// </summary>
        private bool IsBadData<T>(DetailInfoResponse<T> detailInfoResponse)
        {
            if (detailInfoResponse.Status.Code != 0) {
                _statusMessageService.SetDataToShow(detailInfoResponse.Status);
            }

            return detailInfoResponse.Detail == null;
        }

        /// <summary>
        /// Normalizes a card detail in place before display. A missing AvailableCashLimit is filled
        /// from the card balance. Minimum, mandatory, report and overdue payment amounts are made
        /// non-negative with Math.Abs, so a debt-side amount of -1500 is shown as 1500.
        /// </summary>
        private static void CorrectCardData(CardDetail data, IProduct card)
        {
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
                // The mandatory payment from the debt info, already made positive, replaces the
                // credit type's own minimum payment. When both are present, the debt-info value is
                // the one displayed.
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

        /// <summary>
        /// Builds the card rows in a fixed order: number for virtual cards, expiry, type, account,
        /// issuing office, status, then either blocked funds or the credit block.
        /// </summary>
        private List<string> GetFullInfoCard(CardDetail tmp, Card tmpCard)
        {
            List<string> fullList = new List<string>();

            if (tmp.VirtualCard != null)
            {
                AddParamToList(LocalizeStrings.Get("Номер карты"), tmp.VirtualCard.CardNumber, ref fullList);

                // The virtual card expiry is rearranged from a four-character value whose first
                // two characters are the year and last two the month. For example, "2712" becomes
                // "12/2027". This overwrites tmp.ExpireDate, so the next block and any later
                // reader see the MM/yyyy form.
                if (!string.IsNullOrEmpty(tmp.VirtualCard.ExpireDate))
                {
                    string expDate = tmp.VirtualCard.ExpireDate;
                    tmp.ExpireDate = expDate.Substring(2, 2) + "/20" + expDate.Substring(0, 2);
                }
            }

            if (!string.IsNullOrEmpty(tmp.ExpireDate))
            {
                
                // Parses MM/yyyy and shows the last day of that month. "12/2027" becomes
                // 31.12.2027, and "02/2028" becomes 29.02.2028. If parsing fails, the raw string
                // is shown unchanged.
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

            // Any additional card type other than none is shown with a fixed label instead of the
            // card's own type string.
            if (tmpCard.AdditionalCardType.Value != AdditionalCardType.none)
            {
                AddParamToList(LocalizeStrings.Get("Тип карты"), "Доп. карта", ref fullList);
            }
            else
            {
                AddParamToList(LocalizeStrings.Get("Тип карты"), tmpCard.UpperTypeString, ref fullList);
            }
            AddParamToList(LocalizeStrings.Get("Номер счета"), tmp.AccountNumber, ref fullList);

            // Cards being reissued or awaiting delivery get no issuing-office row.
            if (tmpCard.State.Value != CardState.replenishment && tmpCard.State.Value != CardState.delivery)
            {
                AddParamToList(LocalizeStrings.Get("Отделение, в котором была выдана карта"), tmp.OfficeName, ref fullList);
            }

            // A status row is shown only for unusual states. Active, delivery and replenishment
            // cards omit it, while a blocked or closed card shows it.
            if (tmpCard.State.Value != CardState.active && tmpCard.State.Value != CardState.delivery && tmpCard.State.Value != CardState.replenishment)
            {
                AddParamToList(LocalizeStrings.Get("Статус"), GetCardStateString(tmpCard.State.Value), ref fullList);
            }

            // For a blocked card, the purchase limit is shown as blocked funds, and the credit
            // block below is skipped entirely.
            if (tmpCard.State.Value == CardState.blocked)
            {
                AddParamToList(LocalizeStrings.Get("Заблокированные средства"), tmp.PurchaseLimit, ref fullList);
            }
            else if (tmp.CreditType != null)
            {
                if (tmpCard.Type.Value == CardType.credit)
                {
                    // A missing own-sum counts as zero, so the label falls to the own-funds
                    // wording. Zero or positive means own funds, and negative means debt.
                    double ownSum = 0;

                    if (tmp.CreditType.OwnSum != null)
                    {
                        ownSum = tmp.CreditType.OwnSum.Amount;
                    }

                    if (!_creditCardDebtInfo)
                    {
                        AddParamToList(LocalizeStrings.Get("Кредитный лимит"), tmp.CreditType.Limit, ref fullList);
                        AddParamToList(ownSum >= 0 ? LocalizeStrings.Get("Cобственные средства") : LocalizeStrings.Get("Задолженность"), tmp.CreditType.OwnSum, ref fullList);
                        AddParamToList(LocalizeStrings.Get("Минимальный платеж"), tmp.CreditType.MinPayment, ref fullList);
                    }
                    else
                    {
                        // With debt info enabled, only the own-funds row is kept, and only for a
                        // strictly positive amount. Double.Epsilon is the smallest positive
                        // double, so any amount above zero passes.
                        if (ownSum > Double.Epsilon)
                        {
                            AddParamToList(LocalizeStrings.Get("Cобственные средства"), tmp.CreditType.OwnSum, ref fullList);
                        }
                    }
                }
            }

            return fullList;
        }

        /// <summary>
        /// Builds deposit account rows. The account number comes from the product's native number
        /// rather than from the detail.
        /// </summary>
        private List<string> GetFullInfoAccount(AccountDetail tmp, Account product)
        {
            List<string>  fullList = new List<string>();

            string tmpNum = AccountNumberHelper.Formated(product.NumberNative, false);

            AddParamToList(LocalizeStrings.Get("Номер счета"), tmpNum, ref fullList);

            if (!string.IsNullOrEmpty(tmp.ChargeForPeriod))
            {
                // The currency suffix comes from the product balance. When the balance is null,
                // the suffix is just a space.
                AddParamToList(LocalizeStrings.Get("Сумма начисленных процентов"), tmp.ChargeForPeriod, ref fullList, " " + product.Balance?.Currency);
            }

            // The suffix is " % " plus the localized per-annum word, appended only when a rate is
            // present.
            AddParamToList(LocalizeStrings.Get("Процентная ставка"), tmp.InterestRate, ref fullList, " % " + LocalizeStrings.Get("годовых"));

            AddParamToList(LocalizeStrings.Get("Доступно для снятия"), tmp.MaxSumWrite, ref fullList);
            AddParamToList(LocalizeStrings.Get("Название вклада"), tmp.Description, ref fullList);

            // No period means the deposit is shown as having no fixed term.
            string periodToParam = tmp.Period?.ToStringPresent() ?? LocalizeStrings.Get("Бессрочный");
            AddParamToList(LocalizeStrings.Get("Срок вклада"), periodToParam, ref fullList);

            AddParamToList(LocalizeStrings.Get("Неснижаемый остаток"), tmp.IrreducibleAmt, ref fullList);

            // Only an explicit true gives "Да". Both null and false give "Нет".
            AddParamToList(LocalizeStrings.Get("Возможность продления вклада"), (tmp.Prolongation != null && tmp.Prolongation == true) ? "Да" : "Нет", ref fullList);

            if (!string.IsNullOrEmpty(tmp.PercentCard))
            {
                // Spaces are stripped, and a number longer than eight digits is masked to its last
                // four. For example, "1234 5678 9012 3456" becomes "**** 3456". Shorter values are
                // shown as given.
                string tmpNumClear = tmp.PercentCard.Replace(" ", "");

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
                // Spaces are stripped and then reinserted at 5, 9 and 11, each index counted in
                // the already-changed string. For example, "12345678901234567890" becomes "12345
                // 678 9 01234567890". The length check of ten or more keeps every insert index in
                // range.
                string tmpNumClear = tmp.PercentAcc.Replace(" ", "");

                if (tmpNumClear.Length >= 10)
                {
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
                // With neither a card nor an account for interest, the row states that interest
                // goes to this deposit.
                AddParamToList(LocalizeStrings.Get("Порядок уплаты процентов"), LocalizeStrings.Get("На данный вклад"), ref fullList);
            }

            // "dd MMM. yyyy" uses the current culture's month abbreviation. A null open date gives
            // a null value, so AddParamToList skips the row.
            AddParamToList(LocalizeStrings.Get("Дата открытия"), tmp.Open?.Value.ToString("dd MMM. yyyy"), ref fullList);

            // Closed accounts get no closing-date row. Without a period, the no-fixed-term label
            // replaces the close date.
            if (product.State.Value != AccountState.CLOSED)
            {
                if (tmp.Period == null) {
					AddParamToList(LocalizeStrings.Get("Дата закрытия"), LocalizeStrings.Get("Бессрочный"), ref fullList);
				} else {
					AddParamToList(LocalizeStrings.Get("Дата закрытия"), tmp.Close?.Value.ToString("dd MMM. yyyy"), ref fullList);
				}
            }

            return fullList;
        }

        /// <summary>
        /// Static builder for target accounts. A null detail yields an empty list. Unlike
        /// GetFullInfoAccount, the interest account is shown raw and the currency-bearing interest
        /// row is absent.
        /// </summary>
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

            // Without a period, no closing-date row is added at all.
            if (accountDetail.Period == null)
            {
                return fullList;
            }

            var closeData = accountDetail.Close?.Value;

            // A close date at least fifty years from now is treated as no fixed term. For example,
            // a date sixty years ahead shows the no-fixed-term label.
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

        /// <summary>
        /// Has side effects on the loan. When the detail carries a balance, it copies the balance,
        /// next payment date and next payment amount into the loan and calls Refresh before any
        /// rows are built.
        /// </summary>
        private List<string> GetFullInfoLoan(LoanDetail tmp, Loan tmpLoan)
        {
            if (tmp?.BalanceAmount != null)
            {
                tmpLoan.Balance = tmp.BalanceAmount;
                tmpLoan.NextPayDate = tmp.NextPayDate;
                tmpLoan.NextPayAmount = tmp.NextPayAmount;

                tmpLoan.Refresh();
            }

            List<string> fullList = new List<string>();

            AddParamToList(LocalizeStrings.Get("Оплачено"), tmp.DoneAmount, ref fullList);
            // The rate falls back to the extra detail block when the main rate is null. The suffix
            // becomes "%", so 7.5 shows as "label: 7.5%".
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

            // Written after the rows are built, so the amount is not itself a row. It prefers the
            // loan's amount, falling back to the original amount from the extra detail.
            tmp.Amount = tmpLoan.Amount ?? tmp.DetailExtra?.OrigianlAmount;

            return fullList;
        }

        /// <summary>
        /// OpenDate is read through .Value without a null check. The close date is shown only when
        /// the metal account's state is closed.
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

        #endregion

        #region Payment

        #endregion

        #region Operations

        /// <summary>
        /// Takes the first min(count, length) operations in array order. A null operations array or
        /// a count of zero or less gives an empty list.
        /// </summary>
        private static List<ProductOperationViewModel> GetOperationsList(CardsAccsAbstractResponse data, int count, bool withTime = true)
        {
            List<ProductOperationViewModel> result = new List<ProductOperationViewModel>();

            if (data.Operations == null)
            {
                return result;
            }

            for (int i = 0; i < Math.Min(count, data.Operations.Length); ++i)
            {
                DateTime tmpDate = data.Operations[i].Date.Value;

                string dateStr;

                // An operation on the current calendar day is labelled with the localized "today"
                // word instead of a date.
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

                // Appends a space, the localized "at" word and HH:mm, giving for example "today at
                // 14:05" in localized form.
                if (withTime)
                    dateStr = dateStr + tmpDate.ToString(" " + LocalizeStrings.Get("в") + " HH:mm");

                string minus = "";
                string plus = "";

                // A negative sum fills SumMinus, and zero or positive fills SumPlus, each using
                // the sum's own ToString. A null sum leaves both empty.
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

        #endregion

        /// <summary>
        /// Maps a card state to its localized label. Any value not listed gives an empty string,
        /// which AddParamToList would drop.
        /// </summary>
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
        /// Converts the value with ToString and trims it. A null, empty or whitespace-only value
        /// adds nothing, so callers can pass optional fields freely. For example, "  5 " becomes
        /// "label: 5".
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
        /// Same as the other overload, but the suffix is appended only when a value is present, so
        /// a missing rate never leaves a lone "%".
        /// </summary>
        private static void AddParamToList(string name, object value, ref List<string> list, string more)
        {
            string val = value?.ToString()?.Trim();
            if (val?.Length > 0)
            {
                list.Add($"{name}: {val}{more}");
            }
        }

        /// <summary>
        /// Disposes the detail and operations semaphores. Waiting on either of them afterwards
        /// throws ObjectDisposedException.
        /// </summary>
        public void Dispose()
        {
            _getDetailsSyncLock.Dispose();
            _getOperationsSyncLock.Dispose();
        }

        /// <summary>
        /// Empties the caches whatever the state argument. The instance stays usable, and later
        /// lookups simply find no entry.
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
