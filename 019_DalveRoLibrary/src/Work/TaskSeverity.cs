namespace DalveRo.Library.Work
{
    /// <summary>
    /// How strictly a task is carried out; LocalOnly limits it to local state.
    /// </summary>
    public enum TaskSeverity
    {
        Default,
        Forced,
        LocalOnly
    }
}
