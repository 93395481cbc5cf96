namespace DalveRo.Library.Profile
{
    /// <summary>
    /// Kind of a profile field; Unknown covers types that do not map to any other value here.
    /// </summary>
    public enum FieldType
    {
        Unknown,
        Integer,
        Text,
        Note,
        DateTime,
        Choice,
        MultiChoice,
        Lookup,
        Boolean,
        Number,
        Currency,
        Uri,
        Guid,
        File,
        User,
        Error,
        Computed,
        Calculated,
        WorkflowStatus,
        Custom
    }
}
