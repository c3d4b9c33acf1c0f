/*
 * Yields seven TakingMeansDocument fields in a fixed order, placing Loan between the source
 * resource and the amount.
 */
using System.Collections.Generic;
using Jaltario.Api;
using Jaltario.Core.Serialization;
using Jaltario.Description;
using Jaltario.Payments.Builder.Json;
using TalrabexPlugins.Operations.Payment.StepBuilders;

namespace Jaltario.Payments.Steps
{
    public class TakingMeansStep : ExternalPayStep<TakingMeansDocument>
    {
        protected override IEnumerable<Field> GetRepeatDocumentFields(TakingMeansDocument document)
        {
            yield return document.FromResource;
            yield return document.Loan;
            yield return document.Amount;
            yield return document.Description;
            // Transaction date comes before document date here, as in InternalPaymentBackStep and
            // OtherPaymentStep but unlike the other steps.
            yield return document.TransactionDate;
            yield return document.DocumentDate;
            yield return document.Nfc;
        }
    }
}
