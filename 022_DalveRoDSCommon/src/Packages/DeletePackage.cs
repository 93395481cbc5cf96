using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Common.Packages
{
    /// <summary>
    ///     Represents an Delete action in the repository tree
    /// </summary>
    public sealed class DeletePackage
    {
        private ICmsObject fObject;

        /// <summary>
        ///     Constructs a new instance
        /// </summary>
        /// <param name="obj">The object</param>
        /// <param name="fromId">The parent ObjectId</param>
        public DeletePackage(ICmsObject obj, CmsId fromId)
        {
            // The object is read on every access, so Id and the type flags follow later changes to
            // it.
            fObject = obj;
            FromId = fromId;
        }

        /// <summary>
        ///     Gets the CMS ID of the document
        /// </summary>
        public CmsId Id => fObject.Id;

        /// <summary>
        ///     Gets the CMS ID of the parent vdm or folder
        /// </summary>
        public CmsId FromId { get; private set; }

        /// <summary>
        ///     Gets the document name
        /// </summary>
        public string Name => Id.Name;

        /// <summary>
        ///     Gets if the item to delete is an AEM VDM file
        /// </summary>
        public bool IsVdm => fObject.BaseType == CmsType.Vdm;

        /// <summary>
        ///     Gets if the item to delete is a folder
        /// </summary>
        public bool IsFolder => fObject.IsFolder;

        /// <summary>
        ///     Gets whether the item is a document.
        /// </summary>
        public bool IsDoc => !IsVdm && !IsFolder;

        /// <summary>
        ///     Gets or sets whether just the current version of the item must be deleted
        /// </summary>
        public bool CurrentVersion { get; set; }

        /// <summary>
        ///     Gets or sets whether just the current vdm must be deleted
        /// </summary>
        public bool VdmRootOnly { get; set; }

        /// <summary>
        ///     Gets or sets whether all subfolders must be also deleted
        /// </summary>
        public bool FolderRootOnly { get; set; }
    }
}
