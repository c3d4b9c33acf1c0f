/*
 * Custom payment parameters for a metal payment: metal, exact amount type and a prepared-resources
 * flag.
 */
using Jaltario.Common.Models;

namespace Jaltario.Payments
{
    public class ImaPaymentParams : ICustomPayParameters
    {
        public bool PreparedResources;
        public ExactAmountType AmountType;
        public Metall Metall;
    }
}
