namespace DalveRo.Log
{
    /// <summary>
    /// Represents different types of log entries by category
    /// </summary>
    public enum Category : int
    {
        /// <summary>
        /// XLogger maps its level methods onto these categories; SeriLogger treats only Debug as
        /// the verbose level.
        /// </summary>
        Debug = 0,
        Exception = 1,
        Info = 2,
        Warn = 3,
    }


    /// <summary>
    /// Represents different levels of log priority
    /// </summary>
    public enum Priority : int
    {
        None = 0,
        High = 1,
        Medium = 2,
        Low = 3,
    }

    /// <summary>
    /// An abstract logging interface to be implemented by concrete loggers.
    /// </summary>
    public interface ILoggerFacade
    {
        /// <summary>
        /// Writes a log message for the given level.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="category">The category.</param>
        /// <param name="priority">The priority.</param>
        void Log(string message, Category category, Priority priority);
    }
}
