using System.Collections.Generic;

namespace Jaltario.Payments.Steps
{
    /// <summary>
    /// Шаблонный класс шага формы оплаты товаров / услуг по карте
    /// </summary>
    public class ExtCardPaymentStep : ExternalPayStep<ExtCardPaymentDocument>
    {
        /// <summary>
        /// Поля повтора оплаты товаров / услуг по карте
        /// </summary>
        /// <param name="document">Подставстнвка параметров</param>
        /// <returns>Перечисление полей повторного документа</returns>
        protected override IEnumerable<Field> GetRepeatDocumentFields(ExtCardPaymentDocument document)
        {
            // Yield order is display order: source, merchant details and logo, amounts, date,
            // location, then Nfc last.
            yield return document.FromResource;
            // A missing MerchantPoint yields three null entries, and a missing Location three more
            // below, so the sequence always has 13 entries.
            yield return document.MerchantPoint?.Description;
            yield return document.MerchantPoint?.Name;
            yield return document.MerchantPoint?.ServiceName;
            yield return document.Logo;
            yield return document.SellAmount;
            yield return document.Amount;
            yield return document.Commission;
            yield return document.OperationDate;
            yield return document.Location?.Latitude;
            yield return document.Location?.Longitude;
            yield return document.Location?.Address;
            yield return document.Nfc;
        }
    }
}
