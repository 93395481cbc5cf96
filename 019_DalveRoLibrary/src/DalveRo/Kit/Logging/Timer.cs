using System;
using System.Diagnostics;
using System.Globalization;

namespace DalveRo.Kit.Logging
{
    /// <summary>
    /// Provides easy-to-use logging mechanism to measure how long certain execution blocks takes within a using region.
    /// </summary>
    public sealed class Timer : IDisposable // Use the using to control the scope of timing
    {
        readonly Stopwatch fStopwatch;

        public Timer()
        {
            fStopwatch = new Stopwatch();
            // Restart on a new Stopwatch resets and starts it in one call, so timing begins at
            // construction with no separate Start needed.
            fStopwatch.Restart();
        }

        /// <summary>
        /// Gets duration in milliseconds.
        /// </summary>
        public long Duration
        {
            get
            {
                return fStopwatch.ElapsedMilliseconds;
            }
        }

        public String DurationDisplay
        {
            get
            {
                // Invariant culture keeps the digits free of culture-specific grouping, so log
                // text stays the same on every machine.
                return Duration.ToString(CultureInfo.InvariantCulture);
            }

        }

        public void Dispose()
        {
            // After Stop, Duration stays frozen at the elapsed time when the using block ended.
            fStopwatch.Stop();
        }
    }
}
