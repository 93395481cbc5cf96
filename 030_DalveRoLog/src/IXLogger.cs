namespace DalveRo.Log
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;

    /// <summary>Represents an instance that is able to write its own state to a log.</summary>
    public interface ILoggable
    {
        /// <summary>
        /// Performs logging function for this instance
        /// </summary>
        /// <param name="logger">the <see cref="IXLogger2"/> implementation</param>
        void Log(IXLogger2 logger);
    }

    /// <summary>
    /// Writes log entries to provide insight into application behavior
    /// </summary>
    public interface IXLogger
    {
        /// <summary>Gets or sets the path name of the log file.</summary>
        /// <value>The file path.</value>
        string FilePath { get; set; }

        /// <summary>Writes log entries to debug output.</summary>
        /// <value><c>true</c> if this instance is debug; otherwise, <c>false</c>.</value>
        bool IsEnabled { set; }

        /// <summary>Only configure it once at start of user session. Set value before logger initializes.</summary>
        /// <value><c>true</c> if this log instance is per session; otherwise, <c>false</c>.</value>
        bool IsPerSession { set; }

        void Debug(string message);

        void Warn(string message);

        void Error(string message);

        void Info(string message);

        void Error(Exception ex);
    }

    /// <summary>
    /// Writes log entries to provide insight into application behavior
    /// </summary>
    public interface IXLogger2
    {
        void Info(string template, params Object[] values);
        void Debug(string template, params Object[] values);

        void Info(IEnumerable<string> templates, params Object[] values);
        void Debug(IEnumerable<string> templates, params Object[] values);

        void Error(Exception ex, string template = "", params object[] values);

        /// <summary>
        /// Writes num lines of len copies of c as Info entries.
        /// </summary>
        void SplitLine(char c = '-', int len = 80, int num = 1);

        void InfoXml(string template);

        IDisposable Push(string name, object value);

        /// <summary>
        /// The returned timer logs its elapsed time when disposed.
        /// </summary>
        Timer Timing(string name);
    }

    /// <summary>
    /// Writes log entries to provide insight into application behavior
    /// </summary>
    public interface IXLoggerConfig
    {
        /// <summary>Writes log entries to debug output.</summary>
        /// <value><c>true</c> if this instance is debug; otherwise, <c>false</c>.</value>
        bool IsEnabled { get; set; }

        /// <summary>
        /// Sets minimum logging level
        /// </summary>
        /// <param name="category">the category that selects the minimum level.</param>
        void SetLevel(Category category);
    }
}
