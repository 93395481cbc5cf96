namespace DalveRo.Library.Model
{
    /// <summary>
    /// Recycle keeps removed items recoverable; Delete removes them for good.
    /// </summary>
    public enum RemoveMode
    {
        Recycle,
        Delete,

        // PermanentDelete is the SP data provider's name for Delete; Everywhere, the user's
        // default, is any other removal, which recycles.
        PermanentDelete = Delete,
        Everywhere
    }
}
