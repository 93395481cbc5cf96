namespace DalveRo.Log
{
    using System.Diagnostics;

    /// <summary>
    /// A simple <see cref="ILoggerFacade">logger facade</see> that uses trace for output.
    /// </summary>
    public class TraceLogger : ILoggerFacade
    {
        /// <summary>
        /// Writes a message to the trace output.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="category">The category.</param>
        /// <param name="priority">The priority.</param>
        public void Log(string message, Category category, Priority priority)
        {
            // Only Exception maps to an error entry; Warn and Debug go out as information.
            if (category == Category.Exception)
            {
                Trace.TraceError(message);
                return;
            }

            Trace.TraceInformation(message);
        }
    }
}
