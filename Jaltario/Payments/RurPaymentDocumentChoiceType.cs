/*
 * Chooses between RurPaymentDocument (0) and NewRurPaymentDocument (1), in the same order as
 * RurPaymentChoiceType.
 */
namespace Jaltario.Payments
{
    public enum RurPaymentDocumentChoiceType
    {
        RurPaymentDocument,
        NewRurPaymentDocument
    }
}
