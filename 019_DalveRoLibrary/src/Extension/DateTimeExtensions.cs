/*
 * Finds midnight of the first day of the week containing a date, for a chosen starting weekday.
 */
using System;

namespace DalveRo.Library.Extension
{
  public static class DateTimeExtensions
  {
    public static DateTime StartOfWeek(this DateTime dt, DayOfWeek startOfWeek)
    {
      int diff = (int)dt.DayOfWeek - (int)startOfWeek;
      // Wraps negative gaps: Sunday (0) with a Monday (1) start gives -1, then 6, stepping back to
      // Monday.
      if (diff < 0)
        diff += 7;

      return dt.AddDays(-1 * diff).Date;
    }
  }
}
