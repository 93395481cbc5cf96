namespace DalveRo.Library.Model
{
    /// <summary>
    /// Lifecycle of a long-running process, from not started through to finished or cancelled.
    /// </summary>
    public enum ProcessMode
    {
        None,
        Started,
        InProgress,
        Stopped,
        Done,
        Cancelled,

        // Names the SP view models test a finished selection by.
        Sufficient = Done,
        Background = Done
    }
}
