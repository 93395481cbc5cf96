namespace DalveRo.Log
{
    using System;
    using System.Diagnostics;
    using System.Globalization;

    /// <summary>
    /// Provides simple timing function for an application
    /// </summary>
    public sealed class Timer : IDisposable
    {
        private readonly Stopwatch fStopwatch;
        private readonly int fTimeout;
        private IXLogger2 fLogger;
        public string Name { get; set; }

        public Timer(int timeout = 0, IXLogger2 logger = null)
        {
            this.Name = string.Empty;
            this.fLogger = logger;
            this.fStopwatch = new Stopwatch();
            // Timing starts at construction.
            this.fStopwatch.Restart();

            // Zero or a negative value turns the timeout check off.
            this.fTimeout = (timeout > 0) ? timeout : 0;
        }

        public long Duration { get { return this.fStopwatch.ElapsedMilliseconds; } }

        public string DurationDisplay { get { return this.Duration.ToString(CultureInfo.InvariantCulture); } }

        /// <summary>
        /// Checks if number of milliseconds elapsed so far that was supplied in constructor
        /// is less than the duration of this instance.
        /// </summary>
        /// <returns><c>true</c> if timeout; otherwise, <c>false</c>.</returns>
        public bool TimeoutElapsed { get { return (0 != this.fTimeout) && (this.Duration > this.fTimeout); } }
        //------------------------
        // IDisposable
        //
        public void Dispose()
        {
            this.fStopwatch.Stop();

            // Logged once; clearing the logger makes further Dispose calls silent.
            if (null != this.fLogger)
            {
                this.fLogger.Info("[Timer] - " + this.Name + ": " + this.DurationDisplay);
                this.fLogger = null;
            }
        }
    }
}
