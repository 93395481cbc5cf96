namespace DalveRo.Kit.Events
{
    /// <summary>
    /// Specifies on which thread a subscriber's delegate should be executed.
    /// </summary>
    public enum ThreadOption
    {
        /// <summary>
        /// On the thread on which the event was published.
        /// </summary>
        PublisherThread,
        /// <summary>
        /// On the application's main thread, useful for UI manipulation.
        /// </summary>
        UIThread,
        /// <summary>
        /// On a separate background thread.
        /// </summary>
        BackgroundThread
    }
}
