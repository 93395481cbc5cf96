namespace DalveRo.Log
{
    using System;
    using System.Globalization;
    using System.IO;
    using DalveRo.Log.Properties;

    /// <summary>A simple formatter logger composite class.
    /// This class allows you to implement your own logging by specifying an TextWriter.
    /// The default constructor uses console output.</summary>
    public class TextLogger : ILoggerFacade, IDisposable
    {
        private readonly TextWriter writer;

        /// <summary>Initializes a new instance of the <see cref="TextLogger"/> class.
        /// The logger will be configured to log to console output.</summary>
        public TextLogger() : this(Console.Out)
        {
            //Nothing doing
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TextLogger"/> class.
        /// </summary>
        /// <param name="writer">A <see cref="TextWriter"/> instance to which logs will be output.</param>
        /// <exception cref="ArgumentNullException">If the supplied <see cref="TextWriter"/> object is null.</exception>
        public TextLogger(TextWriter writer)
        {
            // Fails here rather than on the first write.
            if (writer == null)
            {
                throw new ArgumentNullException(@"writer");
            }

            this.writer = writer;
        }

        #region ILoggerFacade Members

        /// <summary>
        /// Writes logs to a given <see cref="TextWriter">TextWriter.</see>
        /// </summary>
        /// <param name="message">The log message.</param>
        /// <param name="category">The log <see cref="Category">category</see>.</param>
        /// <param name="priority">The log <see cref="Priority"/>.</param>
        public void Log(string message, Category category, Priority priority)
        {
            // Category is upper-cased with invariant rules so output does not vary with the user's
            // culture.
            string msgfmt = string.Format(CultureInfo.InvariantCulture,
                                          Resources.DefaultTextLoggerPattern,
                                          DateTime.Now,
                                          category.ToString().ToUpperInvariant(),
                                          message,
                                          priority.ToString());
            writer.WriteLine(msgfmt);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // The writer is owned by this logger; with the default constructor this disposes
            // Console.Out.
            if (disposing && writer != null)
            {
                writer.Dispose();
            }
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
