using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Common.Packages
{
    /// <summary>
    ///     Represents the package to execute the 'Copy' server command in the repository tree.
    /// </summary>
    public sealed class CopyPackage
    {
        private ClipboardPackage fClipboard;
        private CmsId fToId;

        /// <summary>
        ///     Constructs a new instance
        /// </summary>
        /// <param name="pkg">The item to copy</param>
        /// <param name="toId">The destination object Id</param>
        public CopyPackage(ClipboardPackage pkg, CmsId toId)
        {
            // Keeps a reference to the clipboard item, so Id, BaseType and FromId are read from it
            // every time they are requested.
            fClipboard = pkg;
            fToId = toId;
        }

        /// <summary>
        ///     Gets the Id of the item to copy
        /// </summary>
        public CmsId Id => fClipboard.Id;

        /// <summary>
        ///     Gets the type of the item
        /// </summary>
        public CmsType BaseType => fClipboard.BaseType;

        /// <summary>
        ///     Gets whether the item is a folder or a vdm
        /// </summary>
        public bool IsVdmOrFolder
        {
            get
            {
                // Documents return false; only containers get the VDM and folder copy options.
                return BaseType == CmsType.Vdm || BaseType == CmsType.Folder;
            }
        }

        /// <summary>
        ///     Gets the parent object Id
        /// </summary>
        public CmsId FromId => fClipboard.FromId;

        /// <summary>
        ///     Gets the destination parent object Id
        /// </summary>
        public CmsId ToId => fToId;

        /// <summary>
        ///     Gets the name of the source object
        /// </summary>
        public string Name => Id.Name;

        /// <summary>
        ///     Gets the name of the source parent
        /// </summary>
        public string FromName => FromId.Name;

        /// <summary>
        ///     Gets the name of the destination parent
        /// </summary>
        public string ToName => fToId.Name;

        /// <summary>
        ///     Gets whether the source and destinationt parents are the same
        /// </summary>
        public bool SameFolder
        {
            get
            {
                // Compares ObjectIds only, so two CmsId instances that refer to the same parent
                // count as the same folder.
                return FromId.ObjectId == ToId.ObjectId;
            }
        }

        /// <summary>
        ///     Gets or sets whether the children of VDM must be also copied
        /// </summary>
        public bool VdmChildrenRefs { get; set; }

        /// <summary>
        ///     Gets or sets whether to copy single VDM instance only
        /// </summary>
        public bool VdmRootOnly { get; set; }

        /// <summary>
        ///     Gets or sets whether subfolders must be deep copied
        /// </summary>
        public bool DeepCopyFolders { get; set; }
    }
}
