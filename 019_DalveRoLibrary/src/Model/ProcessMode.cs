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
        Cancelled
    }
}
