/*
 * Custom payment parameters for an auto payment: its id and form type, plus transfer subtype,
 * transfer number and message.
 */
using Jaltario.Common.Models;

namespace Jaltario.Payments
{
    public class AutoPaymentParams : ICustomPayParameters
    {
        public string Id;
        public PaymentFormType Type;

        public RurPaymentReceiverSubType TransferType;
        public string TransferNumber;
        public string Message;
    }
}
