/*
 * FieldCheckbox preset with the localized save-for-next-payments label and no other added
 * behavior.
 */
using Jaltario.Common.Utils;

namespace Jaltario.Payments.ViewModels.CustomFields
{
    public sealed class FieldCheckboxForAutocompletion : FieldCheckbox
    {
        public FieldCheckboxForAutocompletion() : base(LocalizeStrings.Get("Сохранять для следующих платежей"))
        {
        }
    }
}
