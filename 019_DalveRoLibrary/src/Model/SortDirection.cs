namespace DalveRo.Library.Model
{
    /// <summary>
    /// None means the column is left unsorted.
    /// </summary>
    public enum SortDirection
    {
        None,
        Ascending,
        Descending,

        // Names the SP parts use for the same directions.
        ASC = Ascending,
        ASCENDING = Ascending,
        DESC = Descending,
        DESCENDING = Descending
    }
}
