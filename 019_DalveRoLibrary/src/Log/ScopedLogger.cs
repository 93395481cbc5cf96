/*
 * Logs a BEG line on construction and an END line with the elapsed milliseconds on Exit or
 * Dispose, so a using block brackets a timed section. The timer also serves as the "already ended"
 * flag. Exit nulls it, so a second Exit or Dispose writes nothing.
 */
using System;
using DalveRo.Kit.Logging;
using DalveRo.Library.Model;

namespace DalveRo.Library.Log
{
	public sealed class ScopedLogger : IDisposable
	{
		public ScopedLogger(IXLogger logger, string message, int tabs = 0)
		{
			fLogger = logger;
			fMessage = message;
			// For example, tabs = 2 puts two tab characters before both BEG and END, which shows
			// nesting. A negative count throws here.
			fIndent = new string('\t', tabs);
			fLogger.Info(_StartMessage);
			fTimer = new Timer();
		}

		public void Log(string message)
		{
			fLogger.Info(message);
		}

		public void Exit()
		{
			if (fTimer == null) return;
			fLogger.Info(_EndMessage);
			_DisposeTimer();
		}

		public void Dispose()
		{
			Exit();
		}

		// Properties

		private string _StartMessage { get { return fIndent + "BEG -- " + fMessage; } }

		private string _EndMessage { get { return fIndent + "END -- " + fMessage + " (" + fTimer.DurationDisplay + "ms)"; } }

		// Members

		private readonly IXLogger fLogger;
		private readonly string fMessage;
		private readonly string fIndent;

		private Timer fTimer;

		// Methods

		private void _DisposeTimer()
		{
			fTimer.Dispose();
			fTimer = null;
		}
	}
}
