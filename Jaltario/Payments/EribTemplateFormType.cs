/*
 * Lists the kinds of payment, claim, loan and currency conversion forms as plain values, with none
 * at 0 as the value of an unset field.
 */
namespace Jaltario.Payments
{
    public enum EribTemplateFormType
    {
        none,
        RurPayJurSB,
        InternalPayment,
        LoanPayment,
        JurPayment,
        CreateAutoPaymentPayment,
        BlockingCardClaim,
        RefuseAutoPaymentPayment,
        AccountOpeningClaim,
        RurPayment,
        IMAPayment,
        AccountClosingPayment,
        LoanCardOffer,
        LoanCardProduct,
        LoanProduct,
        LoanOffer,
        ConvertCurrencyPayment
    }
}
