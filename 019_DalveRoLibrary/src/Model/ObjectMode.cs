namespace DalveRo.Library.Model
{
    /// <summary>
    /// Tracks what has happened to an entity since it was loaded.
    /// </summary>
    public enum ObjectMode
    {
        Normal,
        Created,
        Updated,
        Deleted,

        // Names the search plan view model uses for the same states.
        Existing = Normal,
        New = Created,
        Modified = Updated,
        Removed = Deleted
    }
}
