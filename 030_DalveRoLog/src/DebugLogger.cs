namespace DalveRo.Log
{
    using System.Diagnostics;
    using System.Globalization;
    using DalveRo.Log.Properties;

    /// <summary>DebugLogger class.
    /// This class may be used as a custom trace logger.
    /// It simply calls trace to output a log message for the given category and priority.</summary>
    public class DebugLogger : ILoggerFacade
    {
        #region ILogger Members

        /// <summary>
        /// Logs the specified message.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="category">The category.</param>
        /// <param name="priority">The priority.</param>
        public void Log(string message, Category category, Priority priority)
        {
            // Uses the current culture's upper-casing, unlike TextLogger; the pattern resource
            // decides which of the four arguments appear and in what order.
            Debug.WriteLine(string.Format(CultureInfo.InvariantCulture,
                                          Resources.DefaultDebugLoggerPattern,
                                          System.DateTime.Now,
                                          category.ToString().ToUpper(),
                                          message,
                                          priority));
        }

        #endregion //ILogger Members
    }
}
