using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Common.Packages
{
    /// <summary>
    ///     Represents revert checkout action in the repository tree view.
    /// </summary>
    public sealed class RevertPackage
    {
        #region Fields
        private bool fFrozen;
        private bool fRootOnly = true;
        #endregion

        #region Constructor
        /// <summary>
        ///     Constructs a new instance
        /// </summary>
        /// <param name="obj">The DB object.</param>
        public RevertPackage(ICmsObject obj)
        {
            Document = obj;
            // Assigning through the setter is fine here because the package is never frozen during
            // construction.
            RootOnly = true;
        }
        #endregion

        #region Public
        /// <summary>
        ///     Gets the associated document
        /// </summary>
        public ICmsObject Document { get; private set; }

        /// <summary>
        ///     Gets the cms ID object of the document
        /// </summary>
        public CmsId Id => Document.Id;

        /// <summary>
        ///     Gets Name attribute of the associated document
        /// </summary>
        public string Name => Document.Name;

        /// <summary>
        ///     Gets Version attribute of the associated document
        /// </summary>
        public string Version => Document.Version;

        /// <summary>
        ///     Gets Type attribute of the associated document
        /// </summary>
        public string Type => Document.Type;

        /// <summary>
        ///     Gets Format attribute of the associated document 
        /// </summary>
        public string Format => Document.Format;

        /// <summary>
        ///     Gets a value indicating whether the associated document is an AEM VDM file or not
        /// </summary>
        public bool IsVdm => Document.BaseType == CmsType.Vdm || !fRootOnly;

        /// <summary>
        ///     Gets a value indicating whether fixed configuration properties are allowed for modification or not
        /// </summary>
        public bool IsFrozen => fFrozen;

        /// <summary>
        ///     Gets a value indicating whether configurable revert options are allowed for modification or not
        /// </summary>
        public bool Configurable => IsVdm && !IsFrozen;

        /// <summary>
        ///     Gets or sets the root-only option for VDM sections, applicable only for VDM parent objects.
        /// </summary>
        public bool RootOnly
        {
            get
            {
                return fRootOnly;
            }
            set
            {
                // Once Freeze has been called, attempts to set the value are ignored without any
                // error.
                if (!IsFrozen)
                {
                    fRootOnly = value;
                }
            }
        }
        

        /// <summary>
        ///     Freezes the configurable options. Further updates to the options will be ignored.
        /// </summary>
        public void Freeze()
        {
            fFrozen = true;
        }
        #endregion
    }
}
