/*
 * Yields ten TakingCashDocument fields in a fixed order for its ExternalPayStep override, with
 * both resources first.
 */
using System.Collections.Generic;
using Jaltario.Api;
using Jaltario.Core.Serialization;
using Jaltario.Description;
using Jaltario.Payments.Builder.Json;
using TalrabexPlugins.Operations.Payment.StepBuilders;

namespace Jaltario.Payments.Steps
{
    public class TakingCashStep : ExternalPayStep<TakingCashDocument>
    {
        protected override IEnumerable<Field> GetRepeatDocumentFields(TakingCashDocument document)
        {
            yield return document.FromResource;
            yield return document.ToResource;
            // BuyAmount comes before SellAmount here, the reverse of InternalPaymentBackStep and
            // OtherPaymentStep, so code that relies on position cannot assume one shared order.
            yield return document.BuyAmount;
            yield return document.SellAmount;
            yield return document.Amount;
            yield return document.Currency;
            yield return document.DocumentDate;
            yield return document.TransactionDate;
            yield return document.Nfc;
            yield return document.Description;
        }
    }
}
