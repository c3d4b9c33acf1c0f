/*
 * Yields seven MoneyBoxPaymentIncomeDocument fields in a fixed order for its ExternalPayStep
 * override: source resource, money box name, amount, description, both dates and Nfc.
 */
using System.Collections.Generic;
using Jaltario.Api;
using Jaltario.Core.Serialization;
using Jaltario.Description;
using Jaltario.Payments.Builder.Json;
using TalrabexPlugins.Operations.Payment.StepBuilders;

namespace Jaltario.Payments.Steps
{
    public class MoneyBoxPaymentIncomeStep : ExternalPayStep<MoneyBoxPaymentIncomeDocument>
    {
        protected override IEnumerable<Field> GetRepeatDocumentFields(MoneyBoxPaymentIncomeDocument document)
        {
            yield return document.FromResource;
            yield return document.MoneyBoxName;
            yield return document.Amount;
            yield return document.Description;
            // Document date comes before transaction date here, the reverse of
            // InternalPaymentBackStep.
            yield return document.DocumentDate;
            yield return document.TransactionDate;
            yield return document.Nfc;
        }
    }
}
