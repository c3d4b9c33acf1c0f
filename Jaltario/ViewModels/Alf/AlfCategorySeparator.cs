/*
 * Holds a date and a color string for one separator entry, and exposes that date as display text
 * in the current culture.
 */
using System;
using System.Globalization;
using Windows.Globalization.DateTimeFormatting;


namespace Jaltario.ViewModels.Alf
{
    public class AlfCategorySeparator
    {

        public DateTimeOffset DateTime { get; set; }

        public string Color { get; set; }

        /// <summary>
        /// Day as two digits, then the full month name, such as "05 March" in an English culture.
        /// The time part is dropped.
        /// </summary>
        public string Date { get { return DateTime.ToString("dd MMMM"); } }

        public string DayOfWeek
        {
            get { return DateTimeFormatInfo.CurrentInfo.GetDayName(DateTime.DayOfWeek); }
        }

        public AlfCategorySeparator(DateTimeOffset dateTime, string color)
        {
            DateTime = dateTime;
            Color = color;
        }
    }
}
