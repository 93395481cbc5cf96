using System;

namespace DalveRo.MD
{
    /// <summary>
    /// Names the log file that Notify writes and logs exceptions that nothing caught.
    /// </summary>
    public static class CrashReport
    {
        public static string LogPath { get; private set; }

        public static void Initialize(string logPath)
        {
            if (LogPath == null)
                AppDomain.CurrentDomain.UnhandledException += (s, e) => Notify.Log(e.ExceptionObject as Exception);
            LogPath = string.IsNullOrWhiteSpace(logPath) ? null : logPath;
        }
    }
}
