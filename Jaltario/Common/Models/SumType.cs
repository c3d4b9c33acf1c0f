namespace Jaltario.Common.Models
{
    /// <summary>
    /// none is 0. The names keep their uppercase spelling, including RENAID_OVER_SUMMA as written.
    /// </summary>
    public enum SumType
    {
        /// <summary>
        /// The values follow declaration order, so append new members at the end.
        /// </summary>
        none,
        FIXED_SUMMA, //фиксированная сумма
        RENAID_OVER_SUMMA, //остатка сверх заданной суммы
        PERCENT_OF_REMAIND, //процент от остатака
        OVER_DRAFT, //при возникновении овердрафта
        FIXED_SUMMA_IN_RECIP_CURR, //перевод фиксированной суммы в валюте счета получателя
        REMAIND_IN_RECIP, //фиксированная сумма, если остаток счета больше нее
        PERCENT_OF_CAPITAL, //процент от заданной суммы
        SUMMA_OF_RECEIPT, //сумма каждого поступления
        CREDIT_MINIMUM, //минимальный платеж по кредиту
        /// <summary>
        /// CREDIT_MANUAL and BY_TARIF each apply to only one payment type, as their comments state.
        /// </summary>
        CREDIT_MANUAL, //определяется вручную при вводе очередного платежа или задания в автоплатеже (только для типа УИ)
        BY_TARIF, //по тарифу (только для типа АП)
        BY_BILLING //по данным биллинга (для типа АП)
    }
}
