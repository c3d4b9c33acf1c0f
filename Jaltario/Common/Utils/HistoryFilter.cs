/*
 * Decides which history operations to keep, based on the payment form of each operation. The base
 * MatchFilter accepts an operation when its Form.Value is in the subclass's Types list. Cash and
 * Service keep that behavior, None accepts everything, and Elvizo and Repeated invert it,
 * accepting only forms that are not listed. Each subclass also reports the FilterType flag under
 * which HistoryFilterService registers it. That service keeps an operation only when every
 * selected filter accepts it.
 */
using System.Linq;
using Jaltario.Payments;
using PaymentFormType = Jaltario.Payments.PaymentFormType;

namespace Jaltario.Common.Utils
{
    public abstract class HistoryFilter
    {
        /// <summary>
        /// Flag value this filter answers to; HistoryFilterService uses the same values as its
        /// dictionary keys.
        /// </summary>
        public abstract FilterType FilterType { get; }

        /// <summary>
        /// Every override is an expression-bodied property, so each read builds a new array.
        /// </summary>
        protected abstract PaymentFormType[] Types { get; }

        /// <summary>
        /// Linear scan of Types against operation.Form.Value, so an empty Types list accepts
        /// nothing. For example, a TakingCash operation matches CashHistoryFilter.
        /// </summary>
        public virtual bool MatchFilter(HistoryOperation operation)
        {
            return Types.Any(type => type == operation.Form.Value);
        }
    }
    
    public class NoneHistoryFilter : HistoryFilter
    {
        public override FilterType FilterType => FilterType.None;
        /// <summary>
        /// Accepts every operation, so when combined with other filters it never removes anything.
        /// </summary>
        public override bool MatchFilter(HistoryOperation operation)
        {
            return true;
        }
        
        /// <summary>
        /// Never read, because the MatchFilter override above does not consult Types.
        /// </summary>
        protected override PaymentFormType[] Types => new PaymentFormType[] { };
    }

    public class CashHistoryFilter : HistoryFilter
    {
        public override FilterType FilterType => FilterType.Cash;

        /// <summary>
        /// All five forms also appear in the Elvizo list, so Cash combined with Elvizo accepts no
        /// operation.
        /// </summary>
        protected override PaymentFormType[] Types => new []
        {
            PaymentFormType.TakingCash,
            PaymentFormType.ExtCardCashIn,
            PaymentFormType.ExtCardCashOut,
            PaymentFormType.ExtDepositCashIn,
            PaymentFormType.ExtDepositCashOut
        };
    }

    public class ServiceHistoryFilter : HistoryFilter
    {
        public override FilterType FilterType => FilterType.Service;

        /// <summary>
        /// ExternalPayment, ExtCardPayment and ExtCardPaymentRefund are also in the Elvizo list, so
        /// when Service is combined with Elvizo, only RurPayJurSB operations are left.
        /// </summary>
        protected override PaymentFormType[] Types => new[]
        {
            PaymentFormType.ExternalPayment,
            PaymentFormType.RurPayJurSB,
            PaymentFormType.ExtCardPayment,
            PaymentFormType.ExtCardPaymentRefund
        };
    }

    public class ElvizoHistoryFilter : HistoryFilter
    {
        public override FilterType FilterType => FilterType.Elvizo;

        protected override PaymentFormType[] Types => new[]
        {
            PaymentFormType.ExternalPayment,
            PaymentFormType.InternalPaymentBack,
            PaymentFormType.TakingCash,
            PaymentFormType.TakingMeans,
            PaymentFormType.ArrestMeans,
            PaymentFormType.MoneyBoxPaymentIncome,
            PaymentFormType.SalaryPay,
            PaymentFormType.PercentIncrease,
            PaymentFormType.OtherPayment,
            
            PaymentFormType.ExtCardPayment,
            PaymentFormType.ExtCardPaymentRefund,
            PaymentFormType.ExtCardCashIn,
            PaymentFormType.ExtCardCashOut,
            PaymentFormType.ExtCardTransferIn,
            PaymentFormType.ExtCardTransferOut,
            PaymentFormType.ExtCardOwnTransfer,
            PaymentFormType.ExtCardLoanPayment,
            PaymentFormType.ExtCardOtherIn,
            PaymentFormType.ExtCardOtherOut,

            PaymentFormType.ExtDepositOpen,
            PaymentFormType.ExtDepositClose,
            PaymentFormType.ExtDepositProlongation,
            PaymentFormType.ExtDepositCapitalization,
            PaymentFormType.ExtDepositInterestAccrual,
            PaymentFormType.ExtDepositSalary,
            PaymentFormType.ExtDepositPension,
            PaymentFormType.ExtDepositCashIn,
            PaymentFormType.ExtDepositCashOut,
            PaymentFormType.ExtDepositTransferIn,
            PaymentFormType.ExtDepositTransferOut,
            PaymentFormType.ExtDepositOtherDebit,
            PaymentFormType.ExtDepositOtherCredit,
            PaymentFormType.ExtDepositFee
        };

        /// <summary>
        /// Accepts only forms absent from Types: a RurPayJurSB operation passes, while a TakingCash
        /// one is dropped.
        /// </summary>
        public override bool MatchFilter(HistoryOperation operation)
        {
            return !base.MatchFilter(operation);
        }
    }

    /// <summary>
    /// Same list and inversion as ElvizoHistoryFilter; a change to one list does not carry over to
    /// the other.
    /// </summary>
    public class RepeatedHistoryFilter : HistoryFilter
    {
        public override FilterType FilterType => FilterType.Repeated;

        protected override PaymentFormType[] Types => new[]
        {
            PaymentFormType.ExternalPayment,
            PaymentFormType.InternalPaymentBack,
            PaymentFormType.TakingCash,
            PaymentFormType.TakingMeans,
            PaymentFormType.ArrestMeans,
            PaymentFormType.MoneyBoxPaymentIncome,
            PaymentFormType.SalaryPay,
            PaymentFormType.PercentIncrease,
            PaymentFormType.OtherPayment,
            
            PaymentFormType.ExtCardPayment,
            PaymentFormType.ExtCardPaymentRefund,
            PaymentFormType.ExtCardCashIn,
            PaymentFormType.ExtCardCashOut,
            PaymentFormType.ExtCardTransferIn,
            PaymentFormType.ExtCardTransferOut,
            PaymentFormType.ExtCardOwnTransfer,
            PaymentFormType.ExtCardLoanPayment,
            PaymentFormType.ExtCardOtherIn,
            PaymentFormType.ExtCardOtherOut,

            PaymentFormType.ExtDepositOpen,
            PaymentFormType.ExtDepositClose,
            PaymentFormType.ExtDepositProlongation,
            PaymentFormType.ExtDepositCapitalization,
            PaymentFormType.ExtDepositInterestAccrual,
            PaymentFormType.ExtDepositSalary,
            PaymentFormType.ExtDepositPension,
            PaymentFormType.ExtDepositCashIn,
            PaymentFormType.ExtDepositCashOut,
            PaymentFormType.ExtDepositTransferIn,
            PaymentFormType.ExtDepositTransferOut,
            PaymentFormType.ExtDepositOtherDebit,
            PaymentFormType.ExtDepositOtherCredit,
            PaymentFormType.ExtDepositFee
        };

        /// <summary>
        /// Its list equals Elvizo's, so selecting both filters removes nothing beyond what either
        /// one removes alone.
        /// </summary>
        public override bool MatchFilter(HistoryOperation operation)
        {
            return !base.MatchFilter(operation);
        }
    }
}
