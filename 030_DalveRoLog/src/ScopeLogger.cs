/*
 * Brackets a region of work in an IXLogger with Info entries: a BEG line when constructed and an
 * END line with the elapsed milliseconds on Exit or Dispose, both prefixed by the same tab indent.
 * The timer starts just after the BEG entry is written and is dropped after the first END entry,
 * so the END line appears at most once.
 */
namespace DalveRo.Log
{
    using System;

    /// <summary>
    /// A simple scoped logger class
    /// </summary>
    public sealed class ScopeLogger : IDisposable
    {
        private readonly IXLogger fLogger;
        private readonly string fMessage;
        private readonly string fIndent;
        private Timer fTimer;

        /// <summary>
        /// First "action" for each new scope
        /// </summary>
        private string _StartMessage { get { return this.fIndent + "BEG -- " + this.fMessage; } }

        /// <summary>
        /// Last "action" for every possible scope
        /// </summary>
        private string _EndMessage { get { return this.fIndent + "END -- " + this.fMessage + " (" + this.fTimer.DurationDisplay + "ms)"; } }

        public ScopeLogger(IXLogger logger, string message, int tabs = 0)
        {
            this.fLogger = logger;
            this.fMessage = message;
            // The tab count must be zero or more, since the string constructor throws on a
            // negative count; tabs = 2 puts two tab characters before "BEG -- ".
            this.fIndent = new string('\t', tabs);
            this.fLogger.Info(this._StartMessage);

            // don't let time accumulate over multiple invocations
            this.fTimer = new Timer();
        }

        public void Log(string message)
        {
            this.fLogger.Info(message);
        }

        public void Exit()
        {
            // fTimer is null after the first Exit, so a later Exit or Dispose writes nothing.
            if (null != this.fTimer)
            {
                // The END text reads fTimer.DurationDisplay, so it must be built before
                // _DisposeTimer nulls the timer.
                this.fLogger.Info(this._EndMessage);
                this._DisposeTimer();
            }
        }

        //-----------------------------------------------
        // IDisposable
        public void Dispose()
        {
            this.Exit();
        }

        private void _DisposeTimer()
        {
            this.fTimer.Dispose();
            this.fTimer = null;
        }
    }
}
