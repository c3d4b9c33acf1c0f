using System.Collections.Generic;

namespace Jaltario.Payments.Steps
{
    /// <summary>
    /// Шаблонный класс шага формы возврата средств по гарантии с карты
    /// </summary>
    public class ExtCardPaymentRefundStep : ExternalPayStep<ExtCardPaymentRefundDocument>
    {
        /// <summary>
        /// Поля повтора возврата средств по гарантии с карты
        /// </summary>
        /// <param name="document">Подставстнвка параметров</param>
        /// <returns>Перечисление полей повторного документа</returns>
        protected override IEnumerable<Field> GetRepeatDocumentFields(ExtCardPaymentRefundDocument document)
        {
            // The list starts with the receiving resource and the buy amount; no source resource
            // or commission is listed.
            yield return document.ToResource;
            yield return document.BuyAmount;
            yield return document.Amount;
            // A null MerchantPoint or Location yields null entries here rather than skipping them,
            // so consumers must tolerate nulls.
            yield return document.MerchantPoint?.Description;
            yield return document.MerchantPoint?.Name;
            yield return document.MerchantPoint?.ServiceName;
            yield return document.Logo;
            yield return document.OperationDate;
            yield return document.Location?.Latitude;
            yield return document.Location?.Longitude;
            yield return document.Location?.Address;
        }
    }
}
