using System.Collections.Generic;

namespace Jaltario.Payments.Steps
{
    /// <summary>
    /// Класс шага формы списания с карты перевода получателю
    /// </summary>
    public class ExtCardTransferOutStep : ExternalPayStep<ExtCardTransferOutDocument>
    {
        /// <summary>
        /// Поля повтора списания с карты перевода получателю
        /// </summary>
        /// <param name="document">Подставстнвка параметров</param>
        /// <returns>Перечисление полей повторного документа</returns>
        protected override IEnumerable<Field> GetRepeatDocumentFields(ExtCardTransferOutDocument document)
        {
            // This mirrors the incoming transfer but lists SellAmount and Commission instead of
            // BuyAmount. All seven entries are always yielded, null or not, in display order.
            yield return document.FromResource;
            yield return document.ToResource;
            yield return document.SellAmount;
            yield return document.Amount;
            yield return document.Commission;
            yield return document.Description;
            yield return document.OperationDate;
        }
    }
}
