/*
 * Time field whose Value holds a time with fraction and offset. The Time setter formats into
 * Value, and SetValue parses Value back into _time.
 */
using System;
using System.Globalization;

namespace Jaltario.ViewModels.Workflow.Fields.Primitives
{
    public class TimePrimitiveField : PrimitiveFieldBase
    {
        private DateTimeOffset _time;
        public DateTimeOffset Time
        {
            get { return _time; }
            set
            {
                // For 14:05:09.12 at offset +03:00, these lines give "14:05:09:" and "12+0300", so
                // Value becomes "14:05:09:12+0300".
                string time = value.ToString("HH:mm:ss:");
                string offset = value.ToString("ffzzzz").Replace(":", string.Empty);
                Value = string.Format("{0}{1}", time, offset);
            }
        }

        public override string DataTemplateKey
        {
            get { return "TimePrimitiveFieldTemplate"; }
        }

        public TimePrimitiveField(FieldValueContainer fieldValues) : base(fieldValues)
        {
        }

        protected override void SetValue(string value)
        {
            base.SetValue(value);

            // Parses the stored Value rather than the argument passed in.
            _time = ParseTime(Value);
            NotifyOfPropertyChange("Time");
        }

        private DateTimeOffset ParseTime(string value)
        {
            DateTimeOffset result;
            // Tries the exact pattern first, then falls back to general parsing. If both fail, the
            // result is default(DateTimeOffset).
            if (!DateTimeOffset.TryParseExact(value, "HH:mm:ss:ffzzz", CultureInfo.CurrentCulture, DateTimeStyles.None, out result))
                DateTimeOffset.TryParse(value, out result);
            return result;
        }
    }
}
