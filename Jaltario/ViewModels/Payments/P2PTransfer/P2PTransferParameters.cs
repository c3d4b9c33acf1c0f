using Jaltario.Components.Controls;
using Jaltario.Payments.ViewModels.CustomFields;

namespace Jaltario.ViewModels.Payments.P2PTransfer
{
    /// <summary>
    /// Класс, описывающий модель перевода на карту в другой банк по реквизитам и по номеру телефона
    /// </summary>
    public class P2PTransferParameters
    {
        /// <summary>
        /// Тип получателя перевода
        /// </summary>
        public TextBoxValidationType Type { get; set; }

        /// <summary>
        /// Заголовок страницы перевода
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Свой-чужой перевод
        /// </summary>
        /// <remarks>
        /// В зависимости от значения этого свойства выбирается шаблон платежа, используемый для перевода
        /// </remarks>
        public bool IsOurTransfer { get; set; }

        /// <summary>
        /// Автоперевод
        /// </summary>
        public bool IsAutoTransfer { get; set; }

        /// <summary>
        /// Редактирование автоперевода
        /// </summary>
        public bool IsEditAutoTransfer { get; set; }

        /// <summary>
        /// Поле автоперевода, которое должно быть начально выбрано при редактировании его
        /// </summary>
        public FieldAutoTransferCardPhone EditField { get; set; }

        /// <summary>
        /// Код ресурса для начального выбора списания средств. Соответствует <see cref="Jaltario.Payments.ViewModels.CustomFields.MobileResourceToAvailability.Code"/>.
        /// </summary>
        /// <remarks>
        /// Свойство может быть равно null, что означает, что значение не выбирается
        /// </remarks>
        public string PreSelectedFromResource { get; set; }
    }
}
