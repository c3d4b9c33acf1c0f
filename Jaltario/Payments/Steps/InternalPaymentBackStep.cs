/*
 * Yields twelve InternalPaymentBackDocument fields in a fixed order for its ExternalPayStep
 * override: both resources, both amounts, both rates, gain, commission, operation code,
 * description and both dates.
 */
using System.Collections.Generic;
using Jaltario.Api;
using Jaltario.Core.Serialization;
using Jaltario.Description;
using Jaltario.Payments.Builder.Json;
using TalrabexPlugins.Operations.Payment.StepBuilders;

namespace Jaltario.Payments.Steps
{
    public class InternalPaymentBackStep : ExternalPayStep<InternalPaymentBackDocument>
    {
        /// <summary>
        /// This is an iterator, so the document is not read until enumeration starts. A null
        /// document therefore fails on the first MoveNext, not at the call.
        /// </summary>
        protected override IEnumerable<Field> GetRepeatDocumentFields(InternalPaymentBackDocument document)
        {
            yield return document.FromResource;
            yield return document.ToResource;
            yield return document.SellAmount;
            yield return document.BuyAmount;
            yield return document.Course;
            yield return document.StandartCourse;
            yield return document.Gain;
            yield return document.Commission;
            yield return document.OperationCode;
            yield return document.Description;
            yield return document.TransactionDate;
            yield return document.DocumentDate;
        }
    }
}
