/*
 * Yields six SalaryPayDocument fields in a fixed order, starting with ToResource and with no
 * FromResource.
 */
using System.Collections.Generic;
using Jaltario.Api;
using Jaltario.Core.Serialization;
using Jaltario.Description;
using Jaltario.Payments.Builder.Json;
using TalrabexPlugins.Operations.Payment.StepBuilders;

namespace Jaltario.Payments.Steps
{
    public class SalaryPayStep : ExternalPayStep<SalaryPayDocument>
    {
        /// <summary>
        /// Nothing is read from the document until the result is enumerated, and each new
        /// enumeration reads the properties again.
        /// </summary>
        protected override IEnumerable<Field> GetRepeatDocumentFields(SalaryPayDocument document)
        {
            yield return document.ToResource;
            yield return document.Amount;
            yield return document.Description;
            yield return document.DocumentDate;
            yield return document.TransactionDate;
            yield return document.Nfc;
        }
    }
}
