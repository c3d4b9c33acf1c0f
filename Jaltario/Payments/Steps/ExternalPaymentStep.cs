/*
 * Lists, in the order shown, the fields of an external payment sub-document that ExternalPayStep
 * passes one by one to AddField when a payment is repeated.
 */
using System.Collections.Generic;

namespace Jaltario.Payments.Steps
{
    /// <summary>
    /// Шаблонный класс шага формы внешнего платежа
    /// </summary>
    public class ExternalPaymentStep : ExternalPayStep<ExternalPaymentDocument>
    {
        /// <summary>
        /// Поля повтора внешнего платежа
        /// </summary>
        /// <param name="document">Подставстнвка параметров</param>
        /// <returns>Перечисление полей повторного документа</returns>
        protected override IEnumerable<Field> GetRepeatDocumentFields(ExternalPaymentDocument document)
        {
            yield return document.FromResource;
            // With no Receiver, these three lines each yield null rather than throwing, so the
            // fields after them are still yielded.
            yield return document.Receiver?.Description;
            yield return document.Receiver?.Name;
            yield return document.Receiver?.ServiceName;
            yield return document.Logotype;
            yield return document.BuyAmount;
            yield return document.SellAmount;
            yield return document.Amount;
            yield return document.Currency;
            // Both the document date and the transaction date are yielded, each as its own field.
            yield return document.DocumentDate;
            yield return document.TransactionDate;
            yield return document.Nfc;
            yield return document.Description;
        }
    }
}
