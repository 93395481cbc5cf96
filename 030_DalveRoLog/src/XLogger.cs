namespace DalveRo.Log
{
    using System;

    /// <summary>Composite logger class wraps an <see cref="ILoggerFacade">ILogger instance</see> and adds file and trace logging support.</summary>
    public class XLogger : IXLogger
    {
        #region Constants and Fields

        private readonly ILoggerFacade fFacade;

        #endregion

        #region Constructors and Destructors

        /// <summary>Initializes a new instance of the <see cref="XLogger"/> class.</summary>
        /// <param name="facade">The faced.</param>
        public XLogger(ILoggerFacade facade)
        {
            this.fFacade = facade;
        }

        #endregion //Constructors and Destructors

        #region Properties

        /// <summary>Gets or sets the path name of the log file.</summary>
        /// <value>The file information.</value>
        public string FilePath
        {
            get { return this._Facade.FilePath; }
            // Resolved at run time; the facade must expose a FilePath property or this throws
            // RuntimeBinderException. Null is stored as empty.
            set { this._Facade.FilePath = value ?? string.Empty; }
        }

        /// <summary>Writes log entries to debug output.</summary>
        /// <value><c>true</c> if this instance is debug; otherwise, <c>false</c>.</value>
        public bool IsEnabled
        {
            // Same dynamic requirement: the facade needs a settable DebugEnabled property.
            set { this._Facade.DebugEnabled = value; }
        }

        /// <summary>Only configure it once at start of user session. Set value before logger initializes.</summary>
        public bool IsPerSession //When true all log entries are appended to the same log file until shutdown
        {
            // Stored only; nothing in this class reads it.
            private get;
            set;
        }

        #endregion

        #region IXLogger Members

        /// <summary>Writes log entries with Debug level</summary>
        /// <param name="message">The message.</param>
        public void Debug(string message)
        {
            this.fFacade.Log(message, Category.Debug, Priority.None);
        }

        /// <summary>Writes log entries with Warn level</summary>
        /// <param name="message">The message.</param>
        public void Warn(string message)
        {
            this.fFacade.Log(message, Category.Warn, Priority.None);
        }

        /// <summary>Writes log entries with Error level</summary>
        /// <param name="message">The message.</param>
        public void Error(string message)
        {
            // Errors are logged under Category.Exception, the category TraceLogger turns into an
            // error.
            this.fFacade.Log(message, Category.Exception, Priority.None);
        }

        /// <summary>Writes log entries with Info level</summary>
        /// <param name="message">The message.</param>
        public void Info(string message)
        {
            this.fFacade.Log(message, Category.Info, Priority.None);
        }

        /// <summary>Writes log entries with Error level</summary>
        /// <param name="ex">The <see cref="System.Exception"/>.</param>
        public void Error(Exception ex)
        {
            // Two separate entries, message then stack trace; a null exception throws here.
            this.fFacade.Log(ex.Message, Category.Exception, Priority.None);
            this.fFacade.Log(ex.StackTrace, Category.Exception, Priority.None);
        }

        #endregion //IXLogger Members

        #region Methods

        /// <summary>
        /// Dynamic so FilePath and DebugEnabled can be reached on facades that ILoggerFacade does
        /// not declare them on.
        /// </summary>
        private dynamic _Facade
        {
            get { return this.fFacade; }
        }
        #endregion //Methods
    }
}
