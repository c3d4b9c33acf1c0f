/*
 * Conditions for an execution: a kind of receipt, a calendar interval, an overdraft, a remainder,
 * a balance reduction or an invoice.
 */
namespace Jaltario.Common.Models
{
    public enum ExecutionEventType
    {
        none,
        BY_ANY_RECEIPT,
        BY_CAPITAL,
        BY_SALARY,
        BY_PENSION,
        BY_PERCENT,
        ONCE_IN_WEEK,
        ONCE_IN_MONTH,
        ONCE_IN_QUARTER,
        ONCE_IN_HALFYEAR,
        ONCE_IN_YEAR,
        ON_OVER_DRAFT,
        ON_REMAIND,
        REDUSE_OF_BALANCE,
        BY_INVOICE
    }
}
