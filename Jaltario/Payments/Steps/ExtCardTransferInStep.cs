using System.Collections.Generic;

namespace Jaltario.Payments.Steps
{
    /// <summary>
    /// Шаблонный класс шага формы внешнего поступления перевода на карту
    /// </summary>
    public class ExtCardTransferInStep : ExternalPayStep<ExtCardTransferInDocument>
    {
        /// <summary>
        /// Поля повтора внешнего поступления перевода на карту
        /// </summary>
        /// <param name="document">Подставстнвка параметров</param>
        /// <returns>Перечисление полей повторного документа</returns>
        protected override IEnumerable<Field> GetRepeatDocumentFields(ExtCardTransferInDocument document)
        {
            // Incoming transfer: both resources, then the buy amount and the total. No sell amount
            // or commission is listed. Yield order is display order.
            yield return document.FromResource;
            yield return document.ToResource;
            yield return document.BuyAmount;
            yield return document.Amount;
            yield return document.Description;
            yield return document.OperationDate;
        }
    }
}
