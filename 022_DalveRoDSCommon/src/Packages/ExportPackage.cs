using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Common.Packages
{
    /// <summary>
    ///     Represents the package to execute 'Export' command in the repository tree view.
    /// </summary>
    public sealed class ExportPackage
    {
        private string fObjectId;
        private string fDisplay;
        /// <summary>
        ///     Constructs a new instance
        /// </summary>
        /// <param name="obj">The DB object.</param>
        public ExportPackage(ICmsObject obj)
        {
            // With this constructor the ObjectId and Name fall back to null, because the fallback
            // fields are not set.
            Document = obj;
        }

        /// <summary>
        ///     Constructs a new instance
        /// </summary>
        /// <param name="oid">The object Id</param>
        /// <param name="display">The object name</param>
        public ExportPackage(string oid, string display = null)
        {
            fObjectId = oid;
            // When no display name is given, the object id doubles as the name shown.
            fDisplay = display ?? fObjectId;
        }
        /// <summary>
        ///     Gets the associated document. Represents source information only.
        /// </summary>
        public ICmsObject Document { get; private set; }

        /// <summary>
        ///     Gets the ObjectId attribute of the associated document
        /// </summary>
        public string ObjectId => Document?.Id?.ObjectId ?? fObjectId;

        /// <summary>
        ///     Gets the Name attribute of the associated document
        /// </summary>
        public string Name => Document?.Name ?? fDisplay;

        /// <summary>
        ///     Gets whether the associated document is an AEM VDM or an generic Win Document.
        /// </summary>
        public bool IsVdm => Document?.BaseType == CmsType.Vdm;
    }
}
