/*
 * An iTunes nominal picker whose Nominal is clamped to the range 500–5000 and changed in steps of
 * 100. The field's string value is read back from Nominal, and setting the value parses text into
 * Nominal.
 */
using Jaltario.Common.Models;

namespace Jaltario.Payments.ViewModels.CustomFields
{
    /// <summary>
    /// Лимитированное поле для Itunes
    /// нижняя граница 500
    /// верхняя граница 5000
    /// шаг 100
    /// </summary>
    public class FieldItunesNominal : FieldViewModel
    {
        private const int NominalChangeStep = 100;
        private int _nominal = 0;

        public int MinValue
        {
            get { return 500; }
        }

        public int MaxValue
        {
            get { return 5000; }
        }

        public int Nominal
        {
            get { return _nominal; }
            set
            {
                if (_nominal == value) return;
                // Out-of-range values are clamped, not rejected. A notification is raised even
                // when clamping leaves the stored number unchanged, so a bound box showing 400 is
                // reset to 500.
                if (value < MinValue)
                {
                    _nominal = MinValue;
                    NotifyOfPropertyChange(() => Nominal);
                }
                else if (value > MaxValue)
                {
                    _nominal = MaxValue;
                    NotifyOfPropertyChange(() => Nominal);
                }
                else
                {
                    _nominal = value;
                    NotifyOfPropertyChange(() => Nominal);
                }
            }
        }

        protected override void SetFieldData(Field field)
        {
            base.SetFieldData(field);
            Value = field?.SingleTypeValue?.Value;
        }

        protected override string GetValue()
        {
            return Nominal.ToString();
        }

        protected override void SetValue(string value)
        {
            // Empty input means the minimum. Text that cannot be parsed leaves Nominal unchanged,
            // for example "abc" keeps 700, while "7000" becomes 5000. The raw string is still
            // passed to the base afterwards.
            if (string.IsNullOrEmpty(value))
            {
                Nominal = MinValue;
            }
            else
            {
                int intValue;
                if (int.TryParse(value, out intValue))
                {
                    Nominal = intValue;
                }
            }
            base.SetValue(value);
        }
        public void TunesNominalMinus()
        {
            // At a bound the clamp keeps the value where it is; for example, 500 minus 100 is
            // stored as 500.
            Nominal -= NominalChangeStep;
        }

        public void TunesNominalPlus()
        {
            Nominal += NominalChangeStep;
        }

        /// <summary>
        /// Raises the notification again so that text typed out of range is replaced by the clamped
        /// number when the box loses focus.
        /// </summary>
        public void TextLostFocus()
        {
            NotifyOfPropertyChange(() => Nominal);
        }

    }
}
