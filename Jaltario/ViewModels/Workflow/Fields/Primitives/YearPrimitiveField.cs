/*
 * Year-only field whose Value is a "yyyy" string. The Date setter only formats into Value, and
 * SetValue parses it back into _date, so Date follows Value.
 */
using System;
using System.Globalization;

namespace Jaltario.ViewModels.Workflow.Fields.Primitives
{
    public class YearPrimitiveField : PrimitiveFieldBase
    {
        private DateTime _date;
        public DateTime Date
        {
            get { return _date; }
            set { Value = string.Format("{0:yyyy}", value); }
        }

        public override string DataTemplateKey
        {
            get { return "YearPrimitiveFieldTemplate"; }
        }

        public YearPrimitiveField(FieldValueContainer fieldValues) : base(fieldValues)
        {
        }

        protected override void SetValue(string value)
        {
            base.SetValue(value);

            // Reads the Value stored by base.SetValue rather than the raw argument.
            _date = ParseDate(Value);
            NotifyOfPropertyChange("Date");
        }

        private DateTime ParseDate(string value)
        {
            DateTime result;
            // On failure, for example with an empty string or "20x4", result stays
            // DateTime.MinValue.
            DateTime.TryParseExact(value, "yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out result);
            return result;
        }
    }
}
