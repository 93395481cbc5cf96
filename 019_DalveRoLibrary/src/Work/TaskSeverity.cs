namespace DalveRo.Library.Work
{
    /// <summary>
    /// How strictly a task is carried out; LocalOnly limits it to local state.
    /// </summary>
    public enum TaskSeverity
    {
        Default,
        Forced,
        LocalOnly,

        // The SP parts load with Normal (search results) or High (containers) and refresh with
        // High or Low; a load keeps children that are already there, which they test as Safe and
        // Auto.
        Normal,
        High,
        Low,
        Safe = Normal,
        Auto = High
    }
}
