using System.Collections.Generic;

namespace Jaltario.Payments.Steps
{
    /// <summary>
    /// Шаблонный класс шага формы внешнего платежа по карте с переходом во вне
    /// </summary>
    public class ExtCardOtherOutStep : ExternalPayStep<ExtCardOtherOutDocument>
    {
        /// <summary>
        /// Поля повтора внешнего платежа по карте с переходом во вне
        /// </summary>
        /// <param name="document">Подставстнвка параметров</param>
        /// <returns>Перечисление полей повторного документа</returns>
        protected override IEnumerable<Field> GetRepeatDocumentFields(ExtCardOtherOutDocument document)
        {
            // The yield order is the display order. Members are read only during enumeration, so a
            // null document throws there, not when this method is called.
            yield return document.FromResource;
            yield return document.SellAmount;
            yield return document.Amount;
            yield return document.Commission;
            yield return document.PaymentDetails;
            yield return document.Description;
            yield return document.OperationDate;
            yield return document.Nfc;
        }
    }
}
