namespace DalveRo.SP.Common.Model
{
    /// <summary>
    /// Role the browsing view plays, from full dashboard to a file or folder picker.
    /// </summary>
    public enum DashboardRole
    {
        Dashboard,
        FileSelector,
        FolderSelector,
        FileOpener,
    }
}
