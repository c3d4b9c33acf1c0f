/*
 * Names the personalization dimensions: products, payment kinds and screen events.
 * IClusterManager.SetDimension pairs each of them with an integer value.
 */
namespace Jaltario.Personalization
{
    public enum DimensionType
    {
        None,
        Card,
        CreditCard,
        BlockedCard,
        Account,
        Loan,
        Ima,
        Target,
        RurPayJurSB,
        RurPayment,
        RepeatPayment,
        InternalPayment,
        RurPayJurSBBeeline,
        TemplatePayment,
        JurPayment,
        RurPayJurSBItunes,
        AccountOpeningClaim,
        IMAOpeningClaim,
        TargetOpeningClaim,
        LoanCardOffer,
        HistoryShow,
        AlfShow,
        AlfOperationsShow,
        CountFromAppStart,

        // The names the finance screens use.
        ALFIsViewed = AlfShow,
        /// <summary>
        /// Both aliases equal existing members, so each alias and its member are one key in a
        /// dictionary or a switch.
        /// </summary>
        ALFCategoryIsSelected = AlfOperationsShow
    }
}
