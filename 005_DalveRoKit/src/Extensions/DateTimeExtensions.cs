/*
 * DateTime helpers: aligning a date to the start of its week, formatting file-name stamps, elapsed
 * seconds as text, and null-aware equality.
 */
using System;

namespace DalveRo.Kit.Extensions;

public static class DateTimeExtensions
{
    public static DateTime StartOfWeek(this DateTime dt, DayOfWeek startOfWeek)
    {
        // Adding 7 keeps the modulo non-negative; Wednesday with Monday start gives (7+2)%7=2,
        // Sunday gives (7-1)%7=6.
        int diff = (7 + (dt.DayOfWeek - startOfWeek)) % 7;

        return dt.AddDays(-1 * diff).Date;
    }
    
    public static string FileName(this DateTime dt)
    {
        return dt.ToString("yyyyMMdd_HHmmss");
    }

    public static string SecondsFromNow(this DateTime dt)
    {
        // Truncates to whole seconds against local time; future dates give negative values.
        return ((long)(DateTime.Now - dt).TotalSeconds).ToString();
    }

    public static bool Match(this DateTime? x, DateTime? y)
    {
        if (!x.HasValue && !y.HasValue)
        {
            return true;
        }
        if (!x.HasValue && y.HasValue)
        {
            return false;
        }
        if (x.HasValue && !y.HasValue)
        {
            return false;
        }

        DateTime d1 = x!.Value;
        DateTime d2 = y!.Value;

        // Compare looks only at ticks, so Kind is ignored.
        return DateTime.Compare(d1, d2) == 0;
    }
}
