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

        /// <summary>
        /// A view that offers only accepting the chosen documents.
        /// </summary>
        Validator,

        // The names the connector and the dashboard use: the full dashboard lets the user edit
        // and view; a picker (link) returns the chosen file; opening imports one.
        All = Dashboard,
        Editor = Dashboard,
        Link = FileSelector,
        SelectFile = FileSelector,
        ImportFile = FileOpener,
    }
}
