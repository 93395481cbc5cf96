namespace DalveRo.Library.Model
{
    /// <summary>
    /// Recycle keeps removed items recoverable; Delete removes them for good.
    /// </summary>
    public enum RemoveMode
    {
        Recycle,
        Delete
    }
}
