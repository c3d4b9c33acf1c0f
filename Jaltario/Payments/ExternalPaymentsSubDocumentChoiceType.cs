/*
 * Names the kinds of sub-document an external payment record can hold: arrest, salary, cash and
 * interest documents first, then one group of ExtCard operations and one group of ExtDeposit
 * operations.
 */
namespace Jaltario.Payments
{
    public enum ExternalPaymentsSubDocumentChoiceType
    {
        /// <summary>
        /// No member has an explicit number, so each takes its position from zero.
        /// ArrestMeansDocument is 0 and is also the value of an unset field, and a member inserted
        /// before the end shifts every later value.
        /// </summary>
        ArrestMeansDocument,
        ExternalPaymentDocument,
        InternalPaymentBackDocument,
        MoneyBoxPaymentIncomeDocument,
        OtherPaymentDocument,
        PercentIncreaseDocument,
        SalaryPayDocument,
        TakingCashDocument,
        TakingMeansDocument,
        /// <summary>
        /// Each group is in alphabetical order: the plain documents above, the ExtCard members from
        /// here, and the ExtDeposit members after them.
        /// </summary>
        ExtCardCashInDocument,
        ExtCardCashOutDocument,
        ExtCardLoanPaymentDocument,
        ExtCardOtherInDocument,
        ExtCardOtherOutDocument,
        ExtCardOwnTransferDocument,
        ExtCardPaymentDocument,
        ExtCardPaymentRefundDocument,
        ExtCardTransferInDocument,
        ExtCardTransferOutDocument,
        ExtDepositCapitalizationDocument,
        ExtDepositCashInDocument,
        ExtDepositCashOutDocument,
        ExtDepositCloseDocument,
        ExtDepositFeeDocument,
        ExtDepositInterestAccrualDocument,
        ExtDepositOpenDocument,
        ExtDepositOtherCreditDocument,
        ExtDepositOtherDebitDocument,
        ExtDepositPensionDocument,
        ExtDepositProlongationDocument,
        ExtDepositSalaryDocument,
        ExtDepositTransferInDocument,
        ExtDepositTransferOutDocument,
    }
}
