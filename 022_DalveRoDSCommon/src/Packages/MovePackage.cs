using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Common.Packages
{
    /// <summary>
    ///     Represents the package for 'Move' command in the repository tree view.
    /// </summary>
    public sealed class MovePackage
    {
        private ClipboardPackage fClipboard;
        private CmsId fToId;

        /// <summary>
        ///     Constructs a new instance
        /// </summary>
        /// <param name="pkg">The item to move</param>
        /// <param name="toId">The destination object Id</param>
        public MovePackage(ClipboardPackage pkg, CmsId toId)
        {
            // The clipboard item is stored by reference, so the move reads its source data from
            // that item on every access.
            fClipboard = pkg;
            fToId = toId;
        }

        /// <summary>
        ///     Gets the Id of the item to move
        /// </summary>
        public CmsId Id => fClipboard.Id;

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
                // Compares ObjectIds only, which lets callers detect a move whose destination is
                // the current parent.
                return FromId.ObjectId == ToId.ObjectId;
            }
        }
    }
}
