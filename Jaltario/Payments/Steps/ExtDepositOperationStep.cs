using System.Collections.Generic;

namespace Jaltario.Payments.Steps
{
    /// <summary>
    /// Шаблонный класс шага формы пополнения счёта
    /// </summary>
    public class ExtDepositOperationStep : ExternalPayStep<ExtDepositOperationDocument>
    {
        /// <summary>
        /// Поля повтора пополнения счёта
        /// </summary>
        /// <param name="document">Подставстнвка параметров</param>
        /// <returns>Перечисление полей повторного документа</returns>
        protected override IEnumerable<Field> GetRepeatDocumentFields(ExtDepositOperationDocument document)
        {
            yield return document.FromResource;
            yield return document.ToResource;
            yield return document.Amount;
            // Description follows OperationDate here, the reverse of the card transfer steps. The
            // yield order is what the screen shows.
            yield return document.OperationDate;
            yield return document.Description;
        }
    }
}
