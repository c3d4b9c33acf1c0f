/*
 * Supplies paged payment history. GetMoreHistoryAsync asks for the page at the current page number
 * under a one-slot semaphore and filters the result by the caller's filter type. FilterOperations
 * prepares any given set of operations and filters it the same way. Preparation drops undated,
 * hidden-state and money-box operations, sorts them newest first, blanks amounts for non-financial
 * forms and attaches a lazily loaded icon. The page number, the cached list and the can-load-more
 * flag are shared state that Clean resets, so the next load starts again from page zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Jaltario.Api.Services;
using Jaltario.Common.Configuration;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Utils;
using Jaltario.Core.Interfaces;
using Jaltario.DataModels;
using Jaltario.Interfaces;
using Jaltario.Network.ResponseModels;
using Jaltario.Payments;
using Jaltario.RequestManagers.Erib;


namespace Jaltario.Common.Managers
{
    public partial class HistoryManager : IHistoryManager, ICleanable
    {
        #region Constructors
        /// <summary>
        /// The page size is read from configuration only once, here, so later configuration changes
        /// do not reach an existing instance.
        /// </summary>
        public HistoryManager(IEribRequestManager eribRequestManager,
            IStatusMessageService statusMessageServise,
            IAppConfigurations appConfigurations,
            IHistoryFilterService historyFilterService,
            IImageManager imageManager)
        {
            _eribRequestManager = eribRequestManager;
            _statusMessageService = statusMessageServise;
            _appConfigurations = appConfigurations;
            _historyFilterService = historyFilterService;
            _imageManager = imageManager;
            _pageOperationCount = _appConfigurations.HistoryPaginationSize;
        }
        #endregion

        #region PublicMethods
        /// <summary>
        /// The constructor does not set the flag, so it stays false until something assigns it, for
        /// example Clean, which sets it to true.
        /// </summary>
        public bool CanLoadMore()
        {
            return _canLoadMore;
        }

        /// <summary>
        /// Always asks for the next page, whatever the cache state, under the same lock as
        /// GetHistoryAsync. Only that page's operations are returned, for the caller to append.
        /// </summary>
        public async Task<List<HistoryOperation>> GetMoreHistoryAsync(FilterType filterType = FilterType.None)
        {
            // Waiting here means two concurrent requests cannot both be inside the load at once,
            // so they cannot read the same page number together.
            await _getHistorySyncLock.WaitAsync();
            try
            {
                // Passes the current page number and false, then filters the returned operations
                // by filterType before handing them back.
                var operations = await LoadHistoryAsync(_pageNumber, false);
                return _historyFilterService.ApplyFilter(operations, filterType);
            }
            finally
            {
                // Released in finally so that a failed load does not leave the semaphore held and
                // block every later request.
                _getHistorySyncLock.Release();
            }
        }

        /// <summary>
        /// Unlike GetMoreHistoryAsync, this touches no paging state and takes no lock; it works
        /// only on the sequence it is given.
        /// </summary>
        public List<HistoryOperation> FilterOperations(IEnumerable<HistoryOperation> operations, FilterType filterType)
        {
            var prepared = PrepareOperations(operations);
            return _historyFilterService.ApplyFilter(prepared, filterType);
        }
        #endregion

        #region PrivateMethods
        /// <summary>
        /// Returns a new list, but its operations are the caller's own objects, so the amount and
        /// LazyImage changes below also show through the input. Operations dated the 3rd, 1st and
        /// 2nd of a month come out as 3rd, 2nd, 1st.
        /// </summary>
        private List<HistoryOperation> PrepareOperations(IEnumerable<HistoryOperation> operations)
        {
            // transform all operation logo
            var result = operations
                .Where(op => op.Date != null && _visibleStates.Contains(op.State.Value) && !_badFormType.Contains(op.Form.Value)).OrderByDescending(x => x.Date.Value).ToList();
            foreach (var operation in result)
            {
                // Operations with non-financial forms, such as BlockingCardClaim, leave
                // preparation with no amount.
                if (_nonFinanceForms.Contains(operation.Form.Value))
                {
                    operation.OperationAmount = null;
                }
                // InternalPaymentBack never gets a remote icon URL. Other operations use the
                // static image URL when every link in the chain is non-null, and null otherwise.
                var iconUrl = operation.Form.Value == PaymentFormType.InternalPaymentBack
                    ? null
                    : operation.ImageId?.StaticImage?.Url;
                var replacingImageUrl = ImageUrlHelper.ImageForHistoryOperation(operation);

                // The lazy image receives both URLs: the remote icon and the replacement that
                // ImageUrlHelper derives from the operation itself.
                operation.LazyImage = _imageManager.CreateLazyImage(iconUrl, replacingImageUrl);
            }
            return result;
        }

        #endregion

        #region Cleanable
        /// <summary>
        /// The cleaning state is ignored; every state triggers the same full reset.
        /// </summary>
        public void Clean(CleaningState state)
        {
            Clean();
        }

        /// <summary>
        /// Drops the cached operations and resets paging, so the next load starts at page zero with
        /// loading allowed.
        /// </summary>
        public void Clean()
        {
            _historyOperations = null;
            _pageNumber = 0;
            _canLoadMore = true;
        }
        #endregion

        #region Fields
        private readonly IEribRequestManager _eribRequestManager;
        private readonly IStatusMessageService _statusMessageService;
        private readonly IAppConfigurations _appConfigurations;
        private readonly IHistoryFilterService _historyFilterService;
        private readonly IImageManager _imageManager;
        private readonly int _pageOperationCount;
        private int _pageNumber;
        private bool _canLoadMore;
        private List<HistoryOperation> _historyOperations;
        /// <summary>
        /// Only operations in one of these states pass PrepareOperations; an operation in any other
        /// state is dropped.
        /// </summary>
        private readonly PaymentState[] _visibleStates = {
            PaymentState.EXECUTED,
            PaymentState.REFUSED,
            PaymentState.RECALLED,
            PaymentState.ERROR,
            PaymentState.DELAYED_DISPATCH,
            PaymentState.DISPATCHED,
            PaymentState.WAIT_CONFIRM,
            PaymentState.UNKNOW,
            PaymentState.SUCCESSED,
            PaymentState.PARTLY_EXECUTED,
            PaymentState.ADOPTED,
            PaymentState.OFFLINE_DELAYED,
            PaymentState.BILLING_CONFIRM_TIMEOUT,
            PaymentState.BILLING_GATE_CONFIRM_TIMEOUT,
            PaymentState.ABS_RECALL_TIMEOUT,
            PaymentState.ABS_GATE_RECALL_TIMEOUT,
            PaymentState.FINANCIAL,
            PaymentState.AUTHORIZATION
        };

        /// <summary>
        /// Operations with these forms are left out of prepared history entirely.
        /// </summary>
        private readonly PaymentFormType[] _badFormType = new PaymentFormType[]
            {
                PaymentFormType.CreateMoneyBoxPayment,
                PaymentFormType.EditMoneyBoxClaim,
                PaymentFormType.CloseMoneyBoxPayment,
                PaymentFormType.RecoverMoneyBoxPayment,
                PaymentFormType.RefuseMoneyBoxPayment,
                PaymentFormType.MoneyBoxPaymentIncome
            };

        private readonly PaymentFormType[] _nonFinanceForms = new PaymentFormType[]
            {
                PaymentFormType.CreateMoneyBoxPayment,
                PaymentFormType.EditMoneyBoxClaim,
                PaymentFormType.RecoverMoneyBoxPayment,
                PaymentFormType.RefuseMoneyBoxPayment,
                PaymentFormType.BlockingCardClaim,
                PaymentFormType.CloseInvoiceSubscriptionClaim,
                PaymentFormType.CloseMoneyBoxPayment,
                PaymentFormType.AccountChangeInterestDestinationClaim,
                PaymentFormType.CloseAutoSubscriptionPayment,
                PaymentFormType.CreateInvoiceSubscriptionPayment,
                PaymentFormType.UfsDebitCardClaim,
                PaymentFormType.UfsCreditCardClaim,
            };
        /// <summary>
        /// Has one slot, so at most one history request runs the locked section at a time.
        /// </summary>
        private readonly SemaphoreSlim _getHistorySyncLock = new SemaphoreSlim(1, 1);

        #endregion
    }
}
