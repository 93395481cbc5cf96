namespace DalveRo.Library.Model
{
    /// <summary>
    /// None means the column is left unsorted.
    /// </summary>
    public enum SortDirection
    {
        None,
        Ascending,
        Descending
    }
}
