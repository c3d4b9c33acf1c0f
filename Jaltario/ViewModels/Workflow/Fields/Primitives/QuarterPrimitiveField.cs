/*
 * Quarter picker field whose Value has the form "yyyy-Qn". TrySetFieldInternal fills Items with
 * four entries per year over a span chosen around the current year and the stored year.
 * SelectedItem maps between Value and an item and is cached until SetValue clears it.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Jaltario.Common.Utils;
using Jaltario.Workflow;

namespace Jaltario.ViewModels.Workflow.Fields.Primitives
{
    public class QuarterPrimitiveField : PrimitiveFieldBase
    {
        public class QuarterPrimitiveFieldItem
        {
            public int Year { get; private set; }
            public int Quarter { get; private set; }
            public String QuarterString { get; private set; }
            public string Value { get; private set; }
            public string Title { get; private set; }

            public QuarterPrimitiveFieldItem(int year, int quarter)
            {
                Year = year;
                Quarter = quarter;

                // Produces the same "2012-Q1" shape that Parse accepts, and SelectedItem matches
                // items against Value by this string.
                Value = String.Format("{0}-Q{1}", year, quarter);
                QuarterString = GetQuarterString(quarter);
                Title = String.Format("{0} {1}", QuarterString, year);
            }

            private String GetQuarterString(int quarter)
            {
                switch (quarter)
                {
                    case 1:
                        return LocalizeStrings.Get("Первый квартал");
                    case 2:
                        return LocalizeStrings.Get("Второй квартал");
                    case 3:
                        return LocalizeStrings.Get("Третий квартал");
                    case 4:
                        return LocalizeStrings.Get("Четвертый квартал");
                    default:
                        // Only quarters 1 to 4 are valid; the constructor throws for anything
                        // else.
                        throw new IndexOutOfRangeException(String.Format("квартал {0}", quarter));
                }
            }

            /// <summary>
            /// Returns null instead of throwing for bad input. "2012-Q1" splits into "2012" and
            /// "Q1"; the second character gives quarter 1. The year must be within 2000 to 2040
            /// inclusive.
            /// </summary>
            public static QuarterPrimitiveFieldItem Parse(string value)
            {
                string[] data = value.Split('-');
                if (data == null || data.Length != 2 || data[1].Length != 2)                //2012-Q1
                {
                    return null;
                }
                string yearString = data[0];
                string quarterString = data[1].Substring(1, 1);

                int year;
                // An unparsable year leaves 0, which the range check then rejects.
                int.TryParse(yearString, out year);

                if (year < 2000 || 2040 < year)
                {
                    return null;
                }

                int quarter;
                // A non-digit quarter leaves 0, which is rejected below.
                int.TryParse(quarterString, out quarter);
                if (quarter < 1 || 4 < quarter)
                {
                    return null;
                }

                return new QuarterPrimitiveFieldItem(year, quarter);
            }
        }

        private QuarterPrimitiveFieldItem _selectedItem;

        public override string DataTemplateKey
        {
            get { return "QuarterPrimitiveFieldTemplate"; }
        }

        public ObservableCollection<QuarterPrimitiveFieldItem> Items { get; private set; }

        public QuarterPrimitiveFieldItem SelectedItem
        {
            // Returns null when no item has a Value equal to the current Value.
            get { return _selectedItem ?? (_selectedItem = Items.FirstOrDefault(s => s.Value == Value)); }
            // Null clears Value to the empty string.
            set { Value = value == null ? string.Empty : value.Value; }
        }

        public QuarterPrimitiveField(FieldValueContainer fieldValues) : base(fieldValues)
        {
            Items = new ObservableCollection<QuarterPrimitiveFieldItem>();
        }

        protected override bool TrySetFieldInternal(Field field)
        {
            int nowYear = DateTime.Now.Year;
            // An empty field gets seven years centred on the current year (28 items) and defaults
            // to the current quarter. For example, month 5 gives (5 - 1) / 3 + 1 = 2.
            if (string.IsNullOrEmpty(field.Value))
            {
                GenerateItems(nowYear - 3, nowYear + 3);

                int nowQuarter = (DateTime.Now.Month - 1) / 3 + 1;
                Value = new QuarterPrimitiveFieldItem(nowYear, nowQuarter).Value;
            }
            else
            {
                QuarterPrimitiveFieldItem date = QuarterPrimitiveFieldItem.Parse(field.Value);
                if (date == null)
                {
                    return false;
                }

                // The span always covers the current year and is widened so that a stored year in
                // the past or future gets two years of margin. For example, if the stored year is
                // five years back, the list runs from seven years back to three years ahead.
                if (date.Year == nowYear)
                {
                    GenerateItems(nowYear - 3, nowYear + 3);
                }
                else if (date.Year < nowYear)
                {
                    GenerateItems(date.Year - 2, nowYear + 3);
                }
                else
                {
                    GenerateItems(nowYear - 3, date.Year + 2);
                }
            }

            return true;
        }

        /// <summary>
        /// Both ends are inclusive. Items are appended without clearing the collection.
        /// </summary>
        private void GenerateItems(int startYear, int endYear)
        {
            for (int year = startYear; year <= endYear; year++)
            {
                for (int quarter = 1; quarter <= 4; quarter++)
                {
                    Items.Add(new QuarterPrimitiveFieldItem(year, quarter));
                }
            }
        }
        protected override void SetValue(string value)
        {
            base.SetValue(value);

            // Drops the cached item so that the next SelectedItem read looks up the item for the
            // new Value.
            _selectedItem = null;
            NotifyOfPropertyChange("SelectedItem");
        }
    }
}
