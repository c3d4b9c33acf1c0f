/*
 * Empty custom payment parameters type that carries no data of its own.
 */
namespace Jaltario.Payments
{
    public class LoanPaymentParams : ICustomPayParameters
    {
    }
}
