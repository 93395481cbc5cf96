using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Common.Packages
{
    /// <summary>
    ///     Represents copying/cutting item from the repository tree view
    /// </summary>
    public sealed class ClipboardPackage
    {
        /// <summary>
        ///     Constructs a new instance
        /// </summary>
        /// <param name="cmsId">The object Id</param>
        /// <param name="fromId">The parent Id</param>
        /// <param name="baseType">Item is either a vdm, a folder or a file</param>
        /// <param name="display">The object name</param>
        public ClipboardPackage(CmsId cmsId, CmsId fromId, CmsType baseType, string display = "")
        {
            // No argument is checked; a null id or parent id only fails later, when a dependent
            // package reads its names or ObjectIds.
            Id = cmsId;
            FromId = fromId;
            BaseType = baseType;
            Display = display;
        }

        /// <summary>
        ///     Gets the cms ID object of current item
        /// </summary>
        public CmsId Id { get; private set; }

        /// <summary>
        ///     Gets the cms ID object of the parent item
        /// </summary>
        public CmsId FromId { get; private set; }

        /// <summary>
        ///     Gets the type of item: vdm, a folder or documents
        /// </summary>
        public CmsType BaseType { get; private set; }

        /// <summary>
        ///     Gets the name of the item
        /// </summary>
        public string Display { get; private set; }
    }
}
