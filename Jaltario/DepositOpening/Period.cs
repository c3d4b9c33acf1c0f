/*
 * Represents a duration as years, months and days, and derives TotalMonths and TotalDays from them
 * using fixed 12-month years and 30-day months. A period is built from three counts, from a
 * "Y-M-D" string via Parse, or by stepping whole years, then months, then days between two dates.
 * EndDate adds the parts back onto a start date in that same order. Equality, hashing and ordering
 * compare the three parts field by field rather than the totals. ToStringPresent builds localized
 * text and treats an all-zero period as unlimited.
 */
using System;
using System.Text.RegularExpressions;
using Jaltario.Common.Utils;

namespace Jaltario.DepositOpening
{
    public class Period : IComparable<Period>
    {
        public static int DaysInMonth => 30;
        public static int MonthsInYear => 12;

        /// <summary>
        /// The pattern is anchored only at the start, so any text after the third number is
        /// ignored.
        /// </summary>
        public static readonly Regex PeriodRegEx = new Regex(@"^(\d{1,})-(\d{1,})-(\d{1,})");

        public int Years { get; }

        public int Months { get; }

        public int Days { get; }

        public int TotalDays { get; }
        public int TotalMonths { get; }

        public Period(int years, int months, int days)
        {
            // Negative parts are clamped to zero instead of throwing.
            if (days < 0) days = 0;
            if (months < 0) months = 0;
            if (years < 0) years = 0;

            Days = days;
            Months = months;
            Years = years;

            // For example, 1-2-5 gives TotalMonths 2+12=14 and TotalDays 5+14*30=425.
            TotalMonths = Months + Years * MonthsInYear;
            TotalDays = Days + TotalMonths * DaysInMonth;
        }

        /// <summary>
        /// Each loop raises its count until adding it would pass end, then steps back by one. This
        /// leaves the largest count that still lands on or before end. Only the .Date parts are
        /// compared, so the time of day does not matter.
        /// </summary>
        public Period(DateTimeOffset start, DateTimeOffset end)
        {
            while (start.Date.AddYears(Years) <= end.Date) Years++;
            Years--;
            // Start moves forward by the whole years before months are counted, so months are
            // measured from the shifted date and not from the original start.
            start = start.AddYears(Years);

            while (start.Date.AddMonths(Months) <= end.Date) Months++;
            Months--;
            start = start.AddMonths(Months);

            while (start.Date.AddDays(Days) <= end.Date) Days++;
            Days--;
            TotalMonths = Months + Years * MonthsInYear;
            TotalDays = Days + TotalMonths * DaysInMonth;
        }

        public DateTimeOffset EndDate(DateTimeOffset startDate)
        {
            // The DateTime property has Unspecified kind, so the new value takes the local time
            // zone offset rather than startDate's offset.
            var endDate = new DateTimeOffset(startDate.DateTime);
            endDate = endDate.AddYears(Years);
            endDate = endDate.AddMonths(Months);
            endDate = endDate.AddDays(Days);
            return endDate;
        }

        public static Period Parse(string periodString)
        {
            // Null or empty input returns null. A string that does not match leaves the groups
            // empty, and int.Parse then throws a FormatException.
            if (string.IsNullOrEmpty(periodString)) return null;
            var m = PeriodRegEx.Match(periodString);

            var years = int.Parse(m.Groups[1].Value);
            var months = int.Parse(m.Groups[2].Value);
            var days = int.Parse(m.Groups[3].Value);

            return new Period(years, months, days);
        }

        #region Overrides of Object

        /// <summary>
        ///     Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <returns>
        ///     true if the specified object  is equal to the current object; otherwise, false.
        /// </returns>
        /// <param name="obj">The object to compare with the current object. </param><filterpriority>2</filterpriority>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Comparing GetType means a derived instance is never equal to a base Period.
            return obj.GetType() == GetType() && Equals((Period) obj);
        }

        /// <summary>
        ///     Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        ///     A hash code for the current <see cref="T:System.Object" />.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public override int GetHashCode()
        {
            // Hashes the same three parts that Equals compares, so equal periods hash alike.
            return (((Years*397) ^ Months)*397) ^ Days;
        }

        #endregion

        /// <summary>
        /// Orders by Years, then Months, then Days, not by totals. So 0-13-0 sorts below 1-0-0 even
        /// though it is longer.
        /// </summary>
        public int CompareTo(Period other)
        {
            if (other == null) return 1;
            var yearsCompare = Years.CompareTo(other.Years);
            if (yearsCompare != 0) return yearsCompare;

            var monthsCompare = Months.CompareTo(other.Months);
            if (monthsCompare != 0) return monthsCompare;

            return Days.CompareTo(other.Days);
        }

        /// <summary>
        /// Both operators place null above every non-null period.
        /// </summary>
        public static bool operator <(Period period1, Period period2)
        {
            if (period1 == null) return false;
            if (period2 == null) return true;
            return period1.CompareTo(period2) < 0;
        }

        public static bool operator >(Period period1, Period period2)
        {
            if (period1 == null) return true;
            if (period2 == null) return false;
            return period1.CompareTo(period2) > 0;
        }

        public static bool operator <=(Period period1, Period period2)
        {
            // Equality is checked first, so two nulls, or periods with the same parts, satisfy
            // both <= and >=.
            return period1 == period2 || period1 < period2;
        }

        public static bool operator >=(Period period1, Period period2)
        {
            return period1 == period2 || period1 > period2;
        }

        public static bool operator ==(Period period1, Period period2)
        {
            // Static object.Equals handles identical references and two nulls without calling this
            // operator again. The next check keeps period1.Equals from being called on null.
            if (Equals(period1, period2)) return true;
            if (Equals(period1, null)) return false;
            return period1.Equals(period2);
        }

        public static bool operator !=(Period period1, Period period2)
        {
            return !(period1 == period2);
        }


        protected bool Equals(Period other)
        {
            if (other == null) return false;
            return Years == other.Years && Months == other.Months && Days == other.Days;
        }

        public override string ToString()
        {
            return $"{Years}-{Months}-{Days}";
        }

        public string ToStringPresent()
        {
            var text = "";
            if (Years == 0 && Months == 0 && Days == 0)
            {
                return LocalizeStrings.Get("Unlimit");
            }
            // Each nonzero part appends its number, the word LocalizeStrings returns for that
            // count, and a space. The final Trim removes the trailing space.
            if (Years > 0)
            {
                var str = LocalizeStrings.Get(Years, "год");
                text += $"{Years} {str} ";

            }
            if (Months > 0)
            {
                var str = LocalizeStrings.Get(Months, "месяц");
                text += $"{Months} {str} ";

            }
            if (Days > 0)
            {
                var str = LocalizeStrings.Get(Days, "день");
                text += $"{Days} {str} ";
            }
            return text.Trim();
        }
    }
}
