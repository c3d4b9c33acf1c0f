using System;

namespace Jaltario.Core.Extensions
{
    public static class DateTimeExtensions
    {
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Seconds since the Unix epoch; a local time is taken to UTC first.
        /// </summary>
        public static long ToTimestamp(this DateTime dateTime)
        {
            return (long)(dateTime.ToUniversalTime() - UnixEpoch).TotalSeconds;
        }

        /// <summary>
        /// Milliseconds since the Unix epoch; a local time is taken to UTC first.
        /// </summary>
        public static long ToTimestampMilliseconds(this DateTime dateTime)
        {
            return (long)(dateTime.ToUniversalTime() - UnixEpoch).TotalMilliseconds;
        }

        /// <summary>
        /// Time passed since the given moment.
        /// </summary>
        public static TimeSpan ElapsedTime(this DateTimeOffset since)
        {
            return DateTimeOffset.Now - since;
        }

        /// <summary>
        /// Whole seconds rounded to the nearest multiple of step.
        /// </summary>
        public static long TotalSecondsRoundedTo(this TimeSpan span, int step)
        {
            return (long)Math.Round(span.TotalSeconds / step, MidpointRounding.AwayFromZero) * step;
        }
    }
}
