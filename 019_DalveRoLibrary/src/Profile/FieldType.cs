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
        Custom,

        // Kinds the SP views name besides the ones above.
        Date,
        Counter,
        Stars,
        GPSCoordinates,
        Title,
        ItemType,

        // Names the SP parts use for kinds above.
        None = Unknown,
        Int = Integer,
        String = Text,
        Multiline = Note,
        Url = Uri
    }
}
