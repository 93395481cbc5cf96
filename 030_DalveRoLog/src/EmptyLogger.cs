namespace DalveRo.Log
{
    /// <summary>An empty logger implementation.</summary>
    public class EmptyLogger : ILoggerFacade
    {
        #region ILogger Members

        /// <summary>
        /// Logs an empty message.
        /// </summary>
        /// <param name="message">not relevant.</param>
        /// <param name="category">not relevant.</param>
        /// <param name="priority">not relevant.</param>
        public void Log(string message, Category category, Priority priority)
        {
            //Also not relevant
        }

        #endregion //ILogger Members
    }
}
