/*
 * Custom payment parameters carrying debt detail items offered to autocomplete the payment amount.
 */
using System.Collections.Generic;
using Jaltario.Common.Models;

namespace Jaltario.Payments
{
    public class InternalPaymentParams : ICustomPayParameters
    {
        public List<DebtDetailItemModel> AmountAutocompletionItems;
    }
}
