// Stand-in for the FluentDateTime package (not served here): the DateTime helpers the search filters call.
// The time of day is kept.
using System;

namespace FluentDateTime
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// The nearest earlier date on that weekday; a date on that weekday gives the one a week before.
        /// </summary>
        public static DateTime Previous(this DateTime start, DayOfWeek day)
        {
            int back = ((int)start.DayOfWeek - (int)day + 7) % 7;
            return start.AddDays(-(back == 0 ? 7 : back));
        }

        /// <summary>
        /// The nearest later date on that weekday; a date on that weekday gives the one a week after.
        /// </summary>
        public static DateTime Next(this DateTime start, DayOfWeek day)
        {
            int ahead = ((int)day - (int)start.DayOfWeek + 7) % 7;
            return start.AddDays(ahead == 0 ? 7 : ahead);
        }

        public static DateTime FirstDayOfMonth(this DateTime date) => date.AddDays(1 - date.Day);

        public static DateTime LastDayOfMonth(this DateTime date) => date.AddDays(DateTime.DaysInMonth(date.Year, date.Month) - date.Day);
    }
}
