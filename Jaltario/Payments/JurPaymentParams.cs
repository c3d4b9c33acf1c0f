/*
 * Custom payment parameters for a legal-entity payment, holding just the account number.
 */
namespace Jaltario.Payments
{
    public class JurPaymentParams : ICustomPayParameters
    {
        public string AccountNumber;
    }
}
