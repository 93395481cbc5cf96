namespace DalveRo.DS.Common.Packages
{
    /// <summary>
    ///     Represents the package to execute 'Fetch' command in the repository tree view.
    /// </summary>
    public sealed class FetchPackage
    {
        /// <summary>
        ///     Constructs a new instance
        /// </summary>
        /// <param name="oid">The object id of AEM VDM document.</param>
        /// <param name="withContent">Whether parent and child objects must be fetched only, with content or not.</param>
        /// <param name="current">Whether the current version must be fetched.</param>
        /// <param name="display">The display name.</param>
        public FetchPackage(string oid, bool withContent = false, bool current = true, string display = "")
        {
            // Content is off by default, while the current version is fetched by default.
            ObjectId = oid;
            WithContent = withContent;
            IsCurrent = current;
            Display = display;
        }

        /// <summary>
        ///     Gets the document ObjectId
        /// </summary>
        public string ObjectId { get; private set; }

        /// <summary>
        ///     Gets whether the document contents must be fetched as well
        /// </summary>
        public bool WithContent { get; private set; }

        /// <summary>
        ///     Gets whether the current version must be fetched or not.
        /// </summary>
        public bool IsCurrent { get; private set; }

        /// <summary>
        ///     Gets the display name
        /// </summary>
        public string Display { get; private set; }

        /// <summary>
        ///     Gets or sets whether to fetch dependents as well
        /// </summary>
        public bool WithDependents { get; set; }

        /// <summary>
        ///     Gets or sets whether to fetch from remote CMS instance
        /// </summary>
        public bool FromRemote { get; set; }
    }
}
