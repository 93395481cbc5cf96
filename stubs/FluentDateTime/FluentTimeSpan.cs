// Stand-in for the FluentDateTime package (not served here): the spans that 1.Days(), 1.Weeks() and
// 1.Months() give, and Ago() on them. Months are kept apart from days, since their length depends on the date.
using System;

namespace FluentDateTime
{
    public struct FluentTimeSpan
    {
        public int Months { get; set; }
        public TimeSpan TimeSpan { get; set; }

        /// <summary>
        /// Now, less the months and then the rest of the span.
        /// </summary>
        public DateTime Ago()
        {
            return DateTime.Now.AddMonths(-Months).Subtract(TimeSpan);
        }
    }

    public static class NumberExtensions
    {
        public static FluentTimeSpan Days(this int number) => new FluentTimeSpan { TimeSpan = TimeSpan.FromDays(number) };

        public static FluentTimeSpan Weeks(this int number) => new FluentTimeSpan { TimeSpan = TimeSpan.FromDays(7 * number) };

        public static FluentTimeSpan Months(this int number) => new FluentTimeSpan { Months = number };
    }
}
