/*
 * View model for a form button whose type chooses a default localized caption; the button starts
 * visible and editable.
 */
using Jaltario.Common.Utils;

namespace Jaltario.Payments.ViewModels.CustomFields
{
    /// <summary>
    /// Поле модели для кнопок
    /// </summary>
    public class FieldButton : FieldViewModel
    {
        /// <summary>
        /// This is a public field, so changing it raises no property-change notification.
        /// </summary>
        public FieldButtonType Type;

        /// <summary>
        /// Конструктор модели кнопки
        /// </summary>
        public FieldButton(FieldButtonType type,string text)
        {
            Editable = true;
            Visible = true;
            Type = type;
            // Stores the caption in _value directly rather than through a property setter.
            _value = text;
        }

        public FieldButton(FieldButtonType type)
            : this(type, GetDefaultValue(type))
        {
        }
        /// <summary>
        /// Ties the button to an agreement checkbox, so it can be pressed only while the box is
        /// checked.
        /// </summary>
        public void CheckAgreementChanged(bool isCheck)
        {
            Editable = isCheck;
        }
        /// <summary>
        /// Button types without a case here get an empty caption.
        /// </summary>
        private static string GetDefaultValue(FieldButtonType type) {
            switch (type)
            {

                case FieldButtonType.InitialData:
                    return LocalizeStrings.Get("Продолжить");
                case FieldButtonType.NextStepPayment:
                    return LocalizeStrings.Get("Далее");
                case FieldButtonType.RepeatPayment:
                    return LocalizeStrings.Get("Повторить");
                case FieldButtonType.AgreementButton:
                    return LocalizeStrings.Get("Перейти к оферте");
                case FieldButtonType.Confirm:
                    return LocalizeStrings.Get("Подтвердить");
                default:
                    return string.Empty;
            }

        }
    }
}
