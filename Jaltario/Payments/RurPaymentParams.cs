/*
 * Custom payment parameters for a ruble transfer. They hold the receiver subtype and whether the
 * receiver came from the address book or needs a public key. They also hold the number, buy
 * currency, an incoming crowdgifting request, the required sum as text, a message and a resource
 * id.
 */
using Jaltario.Common.Models;
using Jaltario.Crowdgifting;

namespace Jaltario.Payments
{
    public class RurPaymentParams : ICustomPayParameters
    {
        public RurPaymentReceiverSubType Type;

        public bool IsFromAddrBook;
        public bool IsPublicKeyRequired;

        public string Number;
        public Currency BuyAmountCurrency;
        public IncomingCrowdgiftingRequest IncomingCrowdgifting;
        public string RequiredSum;
        public string Message;
        public string ResourceId;
    }
}
