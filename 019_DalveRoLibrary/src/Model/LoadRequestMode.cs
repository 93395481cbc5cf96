namespace DalveRo.Library.Model
{
    /// <summary>
    /// Records whether a load was actually asked for or left out.
    /// </summary>
    public enum LoadRequestMode
    {
        Skipped,
        Requested
    }
}
