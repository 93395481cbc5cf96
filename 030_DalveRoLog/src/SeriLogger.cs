/*
 * Writes structured Serilog entries to rolling files and exposes the IXLogger2 calls on top of
 * them. The constructor builds the Serilog logger once, and IsEnabled turns every write off or on.
 * A shared level switch lets SetLevel move the minimum level between Debug and Information at
 * runtime. Push adds context properties that the FromLogContext enricher attaches to later
 * entries, and Timing returns a Timer that reports back through Info when disposed.
 */
namespace DalveRo.Log
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using Serilog;
    using Serilog.Context;
    using Serilog.Core;
    using Serilog.Events;
    using Serilog.Exceptions;

    /// <summary>
    /// Writes structured log entries to rolling log files.
    /// </summary>
    public sealed class SeriLogger : IXLoggerConfig, IXLogger2, IDisposable
    {
        #region Constants and Fields 

        /// <summary>
        /// Level:u3 prints a three-letter upper-case level, ThreadId comes from the thread
        /// enricher, and Properties:j prints the remaining context properties as JSON.
        /// </summary>
        private const string kOutputTemplate = "{Timestamp:yyyy-MM-dd HH:mm:ss.fff}-[{Level:u3}]({ThreadId}) -- {Message} -- {Properties:j}{Exception}{NewLine}";

        private readonly string fFileHint;

        private readonly string fOutputTemplate;

        private Logger fLogger;

        /// <summary>
        /// The same switch instance is handed to the logger configuration, so changing MinimumLevel
        /// here takes effect without rebuilding the logger.
        /// </summary>
        private readonly LoggingLevelSwitch fLevel = new LoggingLevelSwitch(LogEventLevel.Information) { MinimumLevel = LogEventLevel.Information };

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SeriLogger"/> class.
        /// </summary>
        /// <param name="fileHint">path of the log file.</param>
        /// <param name="outputTemplate">output template; the default template is used when empty.</param>
        /// <exception cref="ArgumentNullException"></exception>
        public SeriLogger(string fileHint, string outputTemplate = null)
        {
            if (string.IsNullOrEmpty(fileHint))
            {
                throw new ArgumentNullException("fileHint");
            }

            this.fFileHint = fileHint;
            // A null or empty template falls back to kOutputTemplate.
            this.fOutputTemplate = string.IsNullOrEmpty(outputTemplate)
                                        ? kOutputTemplate
                                        : outputTemplate;

            this._Initialize();
        }
        #endregion //Constructors

        /// <summary>
        /// Flush and dispose logger instance.
        /// </summary>
        public void Dispose()
        {
            // Dispose returns early while IsEnabled is false or the logger is already null, so a
            // second call does nothing.
            if (!this.IsValid)
            {
                return;
            }

            // CloseAndFlush acts on the static Serilog.Log logger, not on fLogger.
            Serilog.Log.CloseAndFlush();

            if (this.fLogger != null)
            {
                this.fLogger.Dispose();
            }

            this.fLogger = null;
        }

        #region IXLoggerConfig Members

        public bool IsEnabled { get; set; }

        public void SetLevel(Category category)
        {
            // Only Category.Debug lowers the minimum to Debug; every other category, including
            // Warn and Exception, maps to Information.
            this.fLevel.MinimumLevel = (category == Category.Debug
                ? LogEventLevel.Debug
                : LogEventLevel.Information);
        }
        #endregion

        #region IXLogger2 Members
        /// <summary>
        /// Adds Information log entry.
        /// </summary>
        public void Info(string template, params Object[] values)
        {
            if (!this.IsValid)
            {
                return;
            }

            this.fLogger.Information(template, values);
        }

        /// <summary>
        /// Adds Debug log entry.
        /// </summary>
        public void Debug(string template, params Object[] values)
        {
            if (!this.IsValid)
            {
                return;
            }

            this.fLogger.Debug(template, values);
        }

        /// <summary>
        /// Adds Information log entries.
        /// </summary>
        public void Info(IEnumerable<string> templates, params Object[] values)
        {
            // Each template receives the same values; a null sequence throws when enumerated.
            foreach (var t in templates)
            {
                this.Info(t, values);
            }
        }

        /// <summary>
        /// Adds Debug log entry.
        /// </summary>
        public void Debug(IEnumerable<string> templates, params Object[] values)
        {
            foreach (var t in templates)
            {
                this.Debug(t, values);
            }
        }

        /// <summary>
        /// Adds Error log entry.
        /// </summary>
        /// <param name="ex">exception data - pass null to log without <see cref="Exception"/>.</param>
        /// <param name="template">message template.</param>
        /// <param name="values">template property values.</param>
        public void Error(Exception ex, string template = "", params object[] values)
        {
            if (!this.IsValid)
            {
                return;
            }

            // A null ex writes the entry without exception details.
            this.fLogger.Error(ex, template, values);
        }

        public void InfoXml(string template)
        {
            if (!this.IsValid)
            {
                return;
            }

            // The formatted XML is placed between newlines so it starts on its own line in the
            // file.
            string xml = string.Format("{0}{1}{0}", Environment.NewLine, this._FormatXml(template));
            this.fLogger.Information(xml);
        }

        /// <summary>
        /// Dynamically adds a new log entry context
        /// </summary>
        /// <param name="name">name (or key) is this context identifier</param>
        /// <param name="value">value is any relevant data for given context</param>
        public IDisposable Push(string name, object value)
        {
            // Returns null when the logger is invalid, which a using statement accepts; disposing
            // the returned object removes the property from the context.
            return !this.IsValid ? null : LogContext.PushProperty(name, value);
        }

        public void SplitLine(char c = '-', int len = 80, int num = 1)
        {
            // A negative len gives an empty line, and num of zero or less writes no lines.
            string line = new string(c, Math.Max(len, 0));
            for (int i = 0; i < num; ++i)
            {
                this.Info(line);
            }
        }

        public Timer Timing(string name)
        {
            // Timeout 0 keeps TimeoutElapsed false; disposing the Timer writes "[Timer] - name:
            // ms" through Info.
            return new Timer(0, this) { Name = name };
        }
        #endregion

        #region Methods

        private void _Initialize()
        {
            this._InitializeLogger();
            IsEnabled = true;
        }

        private void _InitializeLogger()
        {
            if (null != this.fLogger)
            {
                return;
            }

            // The sink filter is Verbose, so only fLevel decides what is written; files roll daily
            // and when one reaches 10485760 bytes (10 MiB), keeping at most 24 files.
            this.fLogger = new LoggerConfiguration()
             .MinimumLevel.ControlledBy(this.fLevel)
             .Enrich.FromLogContext()
             .Enrich.WithThreadId()
             .Enrich.WithExceptionDetails()
             .WriteTo.File(
                    this.fFileHint,
                    LogEventLevel.Verbose,
                    this.fOutputTemplate,
                    null
                    , 10485760, null, false, false, null,
                    Serilog.RollingInterval.Day, true, 24, null, null)
             .CreateLogger();
        }

        private bool IsValid
        {
            // Every write method checks this first, so writes are dropped after Dispose or while
            // disabled.
            get { return IsEnabled && null != this.fLogger; }
        }

        private string _FormatXml(string xml)
        {
            try
            {
                var doc = XDocument.Parse(xml);
                return doc.ToString();
            }
            catch (Exception)
            {
                // Text that does not parse as XML is logged unchanged.
                return xml;
            }
        }
        #endregion //Methods
    }
}
