using System.Collections.Generic;

namespace Jaltario.Payments.Steps
{
    /// <summary>
    /// Шаблонный класс шага формы внешнего платежа по карте на свою карту
    /// </summary>
    public class ExtCardOwnTransferStep : ExternalPayStep<ExtCardOwnTransferDocument>
    {
        /// <summary>
        /// Поля повтора внешнего платежа по карте на свою карту
        /// </summary>
        /// <param name="document">Подставстнвка параметров</param>
        /// <returns>Перечисление полей повторного документа</returns>
        protected override IEnumerable<Field> GetRepeatDocumentFields(ExtCardOwnTransferDocument document)
        {
            // Source and destination resources come first, then both sides of the amount (sell,
            // then buy) before total and commission. Keep this order; it is what the screen shows.
            yield return document.FromResource;
            yield return document.ToResource;
            yield return document.SellAmount;
            yield return document.BuyAmount;
            yield return document.Amount;
            yield return document.Commission;
            yield return document.Description;
            yield return document.OperationDate;
        }
    }
}
