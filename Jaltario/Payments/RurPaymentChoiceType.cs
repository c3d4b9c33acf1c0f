/*
 * Chooses between the RurPayment form (0) and the NewRurPayment form (1).
 */
namespace Jaltario.Payments
{
    public enum RurPaymentChoiceType
    {
        RurPayment,
        NewRurPayment
    }
}
