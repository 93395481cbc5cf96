/*
 * Shows message boxes and beeps to the user, and appends log lines to the file named by
 * CrashReport.LogPath. The unhandled-exception handler that CrashReport installs routes exceptions
 * here as well.
 */
using System;
using System.IO;
using System.Media;
using System.Windows;

namespace DalveRo.MD
{
    /// <summary>
    /// Tells the user (message boxes, a beep) and writes the log file CrashReport names.
    /// </summary>
    public static class Notify
    {
        /// <summary>
        /// A null exception still writes a line; the message part is then empty, leaving only the
        /// time stamp.
        /// </summary>
        public static void Log(Exception ex) => Log(ex?.ToString());

        /// <summary>Appends a time-stamped line; without a log file the message goes to the trace.</summary>
        public static void Log(string message)
        {
            // The stamp uses local time, e.g. "2001-02-03 14:05:09 text".
            var line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {message}";
            try
            {
                // LogPath is null until CrashReport.Initialize is given a non-blank path.
                if (CrashReport.LogPath != null)
                    File.AppendAllText(CrashReport.LogPath, line + Environment.NewLine);
                else
                    System.Diagnostics.Trace.WriteLine(line);
            }
            catch (IOException)
            {
                // Only an IOException falls back to the trace; any other exception from
                // AppendAllText leaves this method.
                System.Diagnostics.Trace.WriteLine(line);
            }
        }

        public static void Alert(string message, string caption = null) =>
            MessageBox.Show(message, caption ?? string.Empty, MessageBoxButton.OK, MessageBoxImage.Warning);

        public static void Info(string message) =>
            MessageBox.Show(message, string.Empty, MessageBoxButton.OK, MessageBoxImage.Information);

        public static void Beep() => SystemSounds.Beep.Play();

        public static MessageBoxResult ConfirmYesNo(string message) =>
            MessageBox.Show(message, string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Question);

        public static MessageBoxResult ConfirmYesNoCancel(string message) =>
            MessageBox.Show(message, string.Empty, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
    }
}
