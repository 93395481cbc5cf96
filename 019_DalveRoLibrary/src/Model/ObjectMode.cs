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
        Deleted
    }
}
