using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Common.Packages
{
    /// <summary>
    ///     Represents the checkout object proxy
    /// </summary>
    public sealed class CheckoutPackage
    {
        /// <summary>
        ///     Constructs a new instance
        /// </summary>
        /// <param name="obj">The DB object.</param>
        public CheckoutPackage(ICmsObject obj)
        {
            Document = obj;
            // This is a plain flag with no freeze guard, so RootOnlyFixed is only a hint, and the
            // value stays writable.
            RootOnly = true;
        }

        /// <summary>
        ///     Gets the associated document
        /// </summary>
        public ICmsObject Document { get; private set; }

        /// <summary>
        ///     Gets BaseType attribute of the associated document
        /// </summary>
        public CmsType BaseType => Document.BaseType;

        /// <summary>
        ///     Gets the CMS ID object of the document
        /// </summary>
        public CmsId Id => Document.Id;

        /// <summary>
        ///     Gets ObjectId attribute of the associated document.
        /// </summary>
        public string ObjectId => Id.ObjectId;

        /// <summary>
        ///     Gets or sets the file path of the checkout target object.
        /// </summary>
        public string FilePath { get; set; }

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
        public bool IsVdm => Document.BaseType == CmsType.Vdm;

        /// <summary>
        ///     Gets a value indicating whether the associated document is CURRENT version or not.
        /// </summary>
        public bool IsCurrent => Document.IsCurrent;

        /// <summary>
        ///     Gets a value indicating whether the associated document is an old archieved version or not
        /// </summary>
        public bool VersionFixed => !Document.IsCurrent;

        /// <summary>
        ///     Gets a value indicating whether the associated document is an AEM VDM file or an archived version
        /// </summary>
        public bool Configurable => IsVdm || VersionFixed;

        /// <summary>
        ///     Gets or sets the root-only option for VDM sections, applicable only for VDM parent objects.
        /// </summary>
        public bool RootOnly { get; set; }

        /// <summary>
        ///     Gets or sets whether RootOnly flag is determined by user preferences and can NOT be changed.
        /// </summary>
        public bool RootOnlyFixed { get; set; }

        /// <summary>
        ///     Gets or sets whether the new checkout is created as branched version.
        /// </summary>
        public bool ThisVersion { get; set; }
    }
}
