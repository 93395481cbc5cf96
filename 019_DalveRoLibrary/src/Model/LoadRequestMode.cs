namespace DalveRo.Library.Model
{
    /// <summary>
    /// Records whether a load was actually asked for or left out.
    /// </summary>
    public enum LoadRequestMode
    {
        Skipped,
        Requested,

        // Names the SP services use for the same requests.
        Load = Requested,
        AutoLoad = Requested,
        NoLoad = Skipped,
        ManualLoad = Skipped
    }
}
