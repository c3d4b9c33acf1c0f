/*
 * Month-only field whose Value is a "yyyy-MM" string. The Date setter only formats into Value, and
 * SetValue parses Value back into _date, so Date follows whatever Value holds.
 */
using System;
using System.Globalization;

namespace Jaltario.ViewModels.Workflow.Fields.Primitives
{
    public class MonthPrimitiveField : PrimitiveFieldBase
    {
        private DateTime _date;
        public DateTime Date
        {
            get { return _date; }
            set { Value = string.Format("{0:yyyy-MM}", value); }
        }

        public override string DataTemplateKey
        {
            get { return "MonthPrimitiveFieldTemplate"; }
        }

        public MonthPrimitiveField(FieldValueContainer fieldValues) : base(fieldValues)
        {
        }

        protected override void SetValue(string value)
        {
            base.SetValue(value);

            // Parses the stored Value rather than the argument, so any normalisation done by
            // base.SetValue is respected.
            _date = ParseDate(Value);
            NotifyOfPropertyChange("Date");
        }

        private DateTime ParseDate(string value)
        {
            DateTime result;
            // If parsing fails (for example "2024-13" or empty), result stays default(DateTime),
            // i.e. DateTime.MinValue.
            DateTime.TryParseExact(value, "yyyy-MM", CultureInfo.InvariantCulture, DateTimeStyles.None, out result);
            return result;
        }
    }
}
