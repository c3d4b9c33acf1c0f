using System.Linq;

namespace Jaltario.Payments
{
    /// <summary>
    /// What the app may do with a document or history operation of a given form.
    /// </summary>
    public static class PaymentFormTypeExtensions
    {
        /// <summary>
        /// Payments that send money to a receiver: the app saves them as templates and repeats
        /// them.
        /// </summary>
        private static readonly PaymentFormType[] _paymentForms =
        {
            PaymentFormType.InternalPayment,
            PaymentFormType.RurPayment,
            PaymentFormType.NewRurPayment,
            PaymentFormType.RurPaymentOurCard,
            PaymentFormType.RurPaymentExternalCard,
            PaymentFormType.RurPaymentAccount,
            PaymentFormType.RurPayJurSB,
            PaymentFormType.RurPayJurSBItunes,
            PaymentFormType.RurPayJurSBYandex,
            PaymentFormType.RurPayJurSBBeeline,
            PaymentFormType.RurPayJurDaldaRex,
            PaymentFormType.JurPayment,
            PaymentFormType.LoanPayment,
            PaymentFormType.IMAPayment
        };

        /// <summary>
        /// Forms the app cannot open: no form at all, and the UFS and invoice-subscription claims,
        /// which the mobile API does not show.
        /// </summary>
        private static readonly PaymentFormType[] _notViewableForms =
        {
            PaymentFormType.none,
            PaymentFormType.CreateInvoiceSubscriptionPayment,
            PaymentFormType.CloseInvoiceSubscriptionClaim,
            PaymentFormType.UfsDebitCardClaim,
            PaymentFormType.UfsCreditCardClaim,
            PaymentFormType.UfsStateServicesPensionTransfer,
            PaymentFormType.UfsStateServicesPensionStatement,
            PaymentFormType.UfsStateServicesRegistration
        };

        public static bool CanCreateTemplate(this PaymentFormType form)
        {
            return _paymentForms.Contains(form);
        }

        public static bool CanRepeatHistoryOperation(this PaymentFormType form)
        {
            return _paymentForms.Contains(form);
        }

        public static bool CanViewHistoryOperation(this PaymentFormType form)
        {
            return !_notViewableForms.Contains(form);
        }
    }
}
