namespace DalveRo.DS.Addin
{
    /// <summary>
    /// The host as a plug-in sees it; handed to IAddin.Initialize with the repository session.
    /// </summary>
    public interface IHostView
    {
    }
}
