namespace DalveRo.Log.Properties
{
    /// <summary>
    /// Patterns of the text loggers: {0} = time, {1} = category, {2} = message, {3} = priority.
    /// </summary>
    internal static class Resources
    {
        internal const string DefaultDebugLoggerPattern = "{0:yyyy-MM-dd HH:mm:ss.fff} {1}: {2} (Priority: {3})";

        internal const string DefaultTextLoggerPattern = "{0:yyyy-MM-dd HH:mm:ss.fff} {1}: {2} (Priority: {3})";
    }
}
