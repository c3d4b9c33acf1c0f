/*
 * Gives each payment status a fixed integer. Values 1 to 12 are in-progress states, 100 to 104 are
 * success states, -1 to -5 are cancellation and failure states, and 200 to 212 are drafts,
 * templates and other saved states. The aliases at the end reuse these values.
 */
namespace Jaltario.Payments
{
    public enum PaymentState
    {
        /// <summary>
        /// none is 0 and lies outside every range, so an unset state counts as none of them.
        /// </summary>
        none = 0,
        DocumentIsProcessing = 1,
        DELAYED_DISPATCH = 2,
        SAVED = 3,
        DISPATCHED = 4,
        PARTLY_EXECUTED = 5,
        OFFLINE_DELAYED = 6,
        BILLING_CONFIRM_TIMEOUT = 7,
        BILLING_GATE_CONFIRM_TIMEOUT = 8,
        ABS_RECALL_TIMEOUT = 9,
        UNKNOW = 10,
        ABS_GATE_RECALL_TIMEOUT = 11,
        WAIT_CONFIRM = 12,
        DocumentIsSuccessed = 100,
        EXECUTED = 101,
        SUCCESSED = 102,
        FINANCIAL = 103,
        AUTHORIZATION = 104,
        DocumentIsCanceled = -1,
        REFUSED = -2,
        RECALLED = -3,
        ERROR = -4,
        /// <summary>
        /// NONE is -5 and falls in the cancelled range. It is a different value from none at 0.
        /// </summary>
        NONE = -5,
        /// <summary>
        /// Values from 200 up cover drafts, templates and saved or waiting documents.
        /// </summary>
        DRAFT = 200,
        INITIAL = 201,
        DRAFTTEMPLATE = 202,
        SAVED_TEMPLATE = 203,
        TEMPLATE = 204,
        WAIT_CONFIRM_TEMPLATE = 205,
        DELETED = 206,
        STATEMENT_READY = 207,
        ADOPTED = 208,
        INITIAL_LONG_OFFER = 209,
        OFFLINE_SAVED = 210,
        TICKETS_WAITING = 211,
        APPROVED_MUST_CONFIRM = 212,
        /// <summary>
        /// Other names the callers use. The Document* values bound the groups (processing from 1,
        /// success from 100, cancelled at -1 and below).
        /// </summary>
        ExecuteStarted = DocumentIsProcessing,
        CancelledAfterInit = DocumentIsCanceled,
        WaitingForConfirmation = WAIT_CONFIRM,
        Executed = EXECUTED,
        /// <summary>
        /// Executed and Finished both equal EXECUTED (101), and Registered and Form both equal
        /// SAVED (3). A switch may list only one name from each pair, because a duplicate case
        /// label does not compile.
        /// </summary>
        Finished = EXECUTED,
        Confirmed = DISPATCHED,
        Registered = SAVED,
        Form = SAVED
    }
}
