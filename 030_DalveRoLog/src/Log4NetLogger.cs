namespace DalveRo.Log
{
    using System;
    using System.IO;
    using log4net;
    using log4net.Appender;
    using log4net.Core;
    using log4net.Layout;
    using log4net.Repository.Hierarchy;

    /// <summary>Wraps a log4net logger instance for simple configuration and use of tracing.</summary>
    public sealed class Log4NetLogger : IXLogger
    {
        #region Constants and Fields

        /// <summary>
        /// Date, thread, level padded to five characters, then a tab before the message.
        /// </summary>
        private const string LogPattern = @"%d [%t] %-5p	%m%n";

        private RollingFileAppender fRoller;

        private ILog fLogger;

        #endregion

        #region Constructors and Destructors

        /// <summary>Initializes a new instance of the <see cref="Log4NetLogger"/> class.</summary>
        public Log4NetLogger()
        {
            //Since the logger is typically created when the first log entry is made
            //We need to know up front whether the logger is enabled
            this.IsEnabled = true;
        }

        #endregion //Constructors and Destructors

        #region Properties

        /// <summary>Gets or sets the path name of the log file.</summary>
        /// <value>The file information.</value>
        public string FilePath { get; set; }

        /// <summary>Writes log entries to debug output.</summary>
        /// <value><c>true</c> if this instance is debug; otherwise, <c>false</c>.</value>
        public bool IsEnabled { private get; set; }

        /// <summary>Only configure it once at start of user session. Set value before logger initializes.</summary>
        /// <value><c>true</c> if this log instance is per session; otherwise, <c>false</c>.</value>
        public bool IsPerSession //When true all log entries are appended to the same log file until shutdown
        {
            set
            {
                // Emptying happens before the appender opens the file, so a per-session log starts
                // blank; setting false keeps the old contents and appends.
                if (value && File.Exists(this.FilePath))
                {
                    File.WriteAllText(this.FilePath, string.Empty); //Don't call us recursively - just empty the file
                }


                // Every assignment reconfigures log4net, so FilePath must be set before this
                // property or the appender opens a null path.
                this._Initialize();
            }
        }

        #endregion //Properties

        #region IXLogger Members

        /// <summary>Writes log entries with Debug level</summary>
        /// <param name="message">The message.</param>
        public void Debug(string message)
        {
            // The logger is created on first use when IsPerSession has not been set before.
            if (this.IsEnabled)
            {
                this._GetLogger().Debug(message);
            }
        }

        /// <summary>Writes log entries with Warn level</summary>
        /// <param name="message">The message.</param>
        public void Warn(string message)
        {
            if (this.IsEnabled)
            {
                this._GetLogger().Warn(message);
            }
        }

        /// <summary>Writes log entries with Error level</summary>
        /// <param name="message">The message.</param>
        public void Error(string message)
        {
            if (this.IsEnabled)
            {
                this._GetLogger().Error(message);
            }
        }

        /// <summary>Writes log entries with Info level</summary>
        /// <param name="message">The message.</param>
        public void Info(string message)
        {
            if (this.IsEnabled)
            {
                this._GetLogger().Info(message);
            }
        }

        /// <summary>Writes log entries with Error level</summary>
        /// <param name="ex">The <see cref="System.Exception"/>.</param>
        public void Error(Exception ex)
        {
            if (this.IsEnabled)
            {
                // A null exception still produces an empty Error entry rather than being skipped.
                this._GetLogger().Error(ex == null ? string.Empty : ex.ToString());
            }
        }

        #endregion //IXLogger Members

        #region Methods

        private ILog _GetLogger()
        {
            if (this.fLogger == null)
            {
                this._Initialize();
            }

            return this.fLogger;
        }

        private void _Initialize()
        {
            this._InitLog4NetLogger();
            // Fetched after the hierarchy is configured so the root appenders apply to it.
            this.fLogger = LogManager.GetLogger(typeof(Log4NetLogger));
        }

        private void _InitLog4NetLogger()
        {
            var layout = _CreateLayout();
            var traceAppender = _CreateTraceAppender(layout);
            var fileAppender = this._CreateFileAppender(layout);


            _ConfigureHierarchy(traceAppender, fileAppender);
        }

        private static ILayout _CreateLayout()
        {
            var layout = new PatternLayout { ConversionPattern = LogPattern };
            layout.ActivateOptions();
            return layout;
        }

        private static IAppender _CreateTraceAppender(ILayout layout)
        {
            var tracer = new TraceAppender { Layout = layout };
            tracer.ActivateOptions();
            return tracer;
        }

        private IAppender _CreateFileAppender(ILayout layout)
        {
            // Rolls by size with at most four backups under one fixed file name; the size limit is
            // log4net's default because none is set here.
            this.fRoller = new RollingFileAppender
            {
                Layout = layout,
                AppendToFile = true,

                //We want a single roller that we can use to output log entries to the same file
                RollingStyle = RollingFileAppender.RollingMode.Size,
                MaxSizeRollBackups = 4,
                StaticLogFileName = true,
                File = this.FilePath,

                LockingModel = new FileAppender.MinimalLock() //Allow write access by other processes
            };
            this.fRoller.ActivateOptions();

            return this.fRoller;
        }

        private static void _ConfigureHierarchy(IAppender tracer, IAppender fileAppender)
        {
            var hierarchy = (Hierarchy)LogManager.GetRepository();
            // The root is global to the process, so this replaces appenders installed by any other
            // configuration, including an earlier call.
            hierarchy.Root.RemoveAllAppenders();
            hierarchy.Root.AddAppender(tracer);
            hierarchy.Root.AddAppender(fileAppender);

            // All levels pass; filtering is done only by IsEnabled.
            hierarchy.Root.Level = Level.All;
            hierarchy.Configured = true;
        }
        #endregion //Methods
    }
}
