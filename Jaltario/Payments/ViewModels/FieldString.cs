/*
 * Text field whose value is copied straight into the display text, raising a DisplayValue
 * notification each time.
 */
using Jaltario.Common.Utils;

namespace Jaltario.Payments.ViewModels
{
    public sealed class FieldString : FieldText
    {
        protected override void SetValue(string value)
        {
            base.SetValue(value);
            _displayValue = value;
            NotifyOfPropertyChange("DisplayValue");
        }
    }
}
