/*
 * Defines five steps for external card operations, each an ExternalPayStep over its own document
 * type. They differ only in which document fields they yield for a repeat, and those fields come
 * out lazily in a fixed order.
 */
using Jaltario.Common.Utils;
using Jaltario.Payments.ViewModels;
using Jaltario.Payments.ViewModels.CustomFields;

using System.Collections.Generic;

namespace Jaltario.Payments.Steps
{
    public class ArrestMeansStep : ExternalPayStep<ArrestMeansDocument>
    {
        /// <summary>
        /// An arrest of funds repeats its source, amount, arrest details, description, both dates
        /// and the Nfc field.
        /// </summary>
        protected override IEnumerable<Field> GetRepeatDocumentFields(ArrestMeansDocument document)
        {
            yield return document.FromResource;
            yield return document.Amount;
            yield return document.ArrestDetails;
            yield return document.Description;
            yield return document.TransactionDate;
            yield return document.DocumentDate;
            yield return document.Nfc;
        }
    }

    public class ExtCardCashInStep : ExternalPayStep<ExtCardCashInDocument>
    {
        protected override IEnumerable<Field> GetRepeatDocumentFields(ExtCardCashInDocument document)
        {
            // Cash-in repeats the destination resource and BuyAmount, where cash-out uses
            // FromResource and SellAmount.
            yield return document.ToResource;
            yield return document.BuyAmount;
            yield return document.Amount;
            yield return document.Commission;
            yield return document.Logo;
            yield return document.Description;
            yield return document.OperationDate;
            // The null-conditional access yields null entries rather than skipping them when
            // Location is null, so the sequence length stays the same.
            yield return document.Location?.Latitude;
            yield return document.Location?.Longitude;
            yield return document.Location?.Address;
            yield return document.Nfc;
        }
    }

    public class ExtCardCashOutStep : ExternalPayStep<ExtCardCashOutDocument>
    {
        protected override IEnumerable<Field> GetRepeatDocumentFields(ExtCardCashOutDocument document)
        {
            yield return document.FromResource;
            // Cash-out mirrors cash-in field for field, apart from the source resource and the
            // sell amount.
            yield return document.SellAmount;
            yield return document.Amount;
            yield return document.Commission;
            yield return document.Logo;
            yield return document.Description;
            yield return document.OperationDate;
            yield return document.Location?.Latitude;
            yield return document.Location?.Longitude;
            yield return document.Location?.Address;
            yield return document.Nfc;
        }
    }

    public class ExtCardLoanPaymentStep : ExternalPayStep<ExtCardLoanPaymentDocument>
    {
        protected override IEnumerable<Field> GetRepeatDocumentFields(ExtCardLoanPaymentDocument document)
        {
            // A loan payment yields only four fields, with no commission, logo, location or Nfc.
            yield return document.FromResource;
            yield return document.Amount;
            yield return document.Description;
            yield return document.OperationDate;
        }
    }

    public class ExtCardOtherInStep : ExternalPayStep<ExtCardOtherInDocument>
    {
        protected override IEnumerable<Field> GetRepeatDocumentFields(ExtCardOtherInDocument document)
        {
            yield return document.ToResource;
            yield return document.BuyAmount;
            yield return document.Amount;
            // Other incoming operations yield PaymentDetails in place of the commission and logo,
            // and have no location.
            yield return document.PaymentDetails;
            yield return document.Description;
            yield return document.OperationDate;
        }
    }
}
