/*
 * Yields eight PercentIncreaseDocument fields in a fixed order. Unlike the other steps, it starts
 * with the Receiver's details and has no resource field.
 */
using System.Collections.Generic;
using Jaltario.Api;
using Jaltario.Core.Serialization;
using Jaltario.Description;
using Jaltario.Payments.Builder.Json;
using TalrabexPlugins.Operations.Payment.StepBuilders;

namespace Jaltario.Payments.Steps
{
    public class PercentIncreaseStep : ExternalPayStep<PercentIncreaseDocument>
    {
        protected override IEnumerable<Field> GetRepeatDocumentFields(PercentIncreaseDocument document)
        {
            // A null Receiver yields three null entries here, so enumeration still returns eight
            // items.
            yield return document.Receiver?.Description;
            yield return document.Receiver?.Name;
            yield return document.Receiver?.ServiceName;
            yield return document.Amount;
            yield return document.Description;
            yield return document.DocumentDate;
            yield return document.TransactionDate;
            yield return document.Nfc;
        }
    }
}
