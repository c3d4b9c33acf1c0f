/*
 * Yields thirteen OtherPaymentDocument fields in a fixed order for its ExternalPayStep override,
 * including three taken from the optional Receiver.
 */
using System.Collections.Generic;
using Jaltario.Api;
using Jaltario.Core.Serialization;
using Jaltario.Description;
using Jaltario.Payments.Builder.Json;
using TalrabexPlugins.Operations.Payment.StepBuilders;

namespace Jaltario.Payments.Steps
{
    public class OtherPaymentStep : ExternalPayStep<OtherPaymentDocument>
    {
        protected override IEnumerable<Field> GetRepeatDocumentFields(OtherPaymentDocument document)
        {
            yield return document.FromResource;
            // The null-conditional keeps the sequence at thirteen items. When Receiver is null,
            // these three entries are yielded as null instead of being skipped or throwing.
            yield return document.Receiver?.Description;
            yield return document.Receiver?.Name;
            yield return document.Receiver?.ServiceName;
            yield return document.SellAmount;
            yield return document.BuyAmount;
            yield return document.Amount;
            yield return document.Currency;
            yield return document.PaymentDetails;
            yield return document.Description;
            yield return document.TransactionDate;
            yield return document.DocumentDate;
            yield return document.Nfc;
        }
    }
}
