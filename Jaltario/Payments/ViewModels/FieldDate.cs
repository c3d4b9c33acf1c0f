/*
 * Keeps a date field's value both as a DateTimeOffset and as a dd.MM.yyyy string. Every string
 * written is parsed into InerDate, and InerDate's setter writes the normalized string back through
 * the base storage.
 */
using System;
using System.Globalization;

namespace Jaltario.Payments.ViewModels
{
    public class FieldDate : FieldViewModel
    {
        private DateTimeOffset inerDate;
        public DateTimeOffset InerDate {
                get { return inerDate; }
                set
                {
                    // Skipping an equal date also skips rewriting the string, so an unchanged date
                    // leaves the stored text as it was.
                    if (Equals(inerDate, value)) return;
                    inerDate = value;
                    NotifyOfPropertyChange(() => InerDate);
                    base.SetValue(inerDate.ToString("dd.MM.yyyy", new CultureInfo("en-US")));
                }
          }

        protected override void SetFieldData(Field field)
        {
            base.SetFieldData(field);

            SetValue(field.SingleTypeValue?.Value ?? string.Empty);
        }

        protected override void SetValue(string value)
        {
            DateTime dtval;
            if (DateTime.TryParseExact(value, "dd.MM.yyyy", new CultureInfo("en-US"), DateTimeStyles.None, out dtval))
            {
                InerDate = dtval;
                return;
            }

            // An empty or unparseable string falls back to the current date, for example the empty
            // value used when the field has no data.
            InerDate = DateTime.Now;
        }
    }
}
