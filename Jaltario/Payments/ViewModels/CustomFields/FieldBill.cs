using System.Linq;

namespace Jaltario.Payments.ViewModels.CustomFields
{
    /// <summary>
    /// One row of a receipt: the field title and its value as text. A list field shows its
    /// selected value.
    /// </summary>
    public class FieldBill : FieldViewModel
    {
        public FieldBill()
        {
            Visible = true;
        }

        public FieldBill(Field field) : this()
        {
            SetFieldData(field);
            Visible = true;
        }

        protected override void SetFieldData(Field field)
        {
            base.SetFieldData(field);
            var selected = field.MultiTypeValue?.AvailableValues?.FirstOrDefault(x => x.Selected)
                           ?? field.MultiTypeValue?.AvailableValues?.FirstOrDefault();
            Value = field.SingleTypeValue?.Value
                    ?? selected?.DisplayedValue ?? selected?.Title ?? selected?.Value;
        }

        /// <summary>
        /// Appends a currency sign to a non-empty value, e.g. "100" with "₽" gives "100 ₽".
        /// </summary>
        public void PrepareNumValue(string currency)
        {
            if (!string.IsNullOrEmpty(Value) && !string.IsNullOrEmpty(currency))
            {
                Value = $"{Value} {currency}";
            }
        }

        public override string ToString()
        {
            return $"{Title}: {Value}";
        }
    }
}
