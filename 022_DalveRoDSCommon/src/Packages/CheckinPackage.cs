using System.Collections.Generic;
using DalveRo.DS.Common.Cms;
using DalveRo.Kit.Extensions;

namespace DalveRo.DS.Common.Packages
{
    /// <summary>
    ///     Represents the checkin object proxy
    /// </summary>
    public sealed class CheckinPackage
    {
        #region Fields
        /// <summary>
        /// Once set, stays true for the life of the package; no member clears it, so RootOnly
        /// cannot change again after Freeze.
        /// </summary>
        private bool fFrozen;
        /// <summary>
        /// Defaults to true so IsVdm reflects only the document's base type until a caller clears
        /// RootOnly.
        /// </summary>
        private bool fRootOnly = true;
        #endregion

        #region Constructor
        /// <summary>
        ///     Constructs a new instance
        /// </summary>
        /// <param name="obj">The DB object.</param>
        public CheckinPackage(ICmsObject obj)
        {
            Document = obj;
            // Runs after Document is assigned, because _Initialize reads Name from the document to
            // seed NewName.
            _Initialize();
        }

        /// <summary>
        ///     Constructs a new instance
        /// </summary>
        /// <param name="obj">The DB object.</param>
        /// <param name="fp">The file path from the user machine.</param>
        public CheckinPackage(ICmsObject obj, string fp)
            : this(obj)
        {
            // A null path is stored as empty so Export never writes null into the "_FilePath"
            // entry.
            FromFile = fp ?? string.Empty;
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
        ///     Gets or sets whether the preview step is skipped
        /// </summary>
        public bool SkipPreview { get; set; }

        /// <summary>
        ///     Gets ObjectId attribute of the associated document
        /// </summary>
        public string ObjectId => Document.Id.ObjectId;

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
        ///     Gets a value indicating whether configurable checkin options are allowed for modification or not
        /// </summary>
        public bool Configurable => IsVdm && !IsFrozen;

        /// <summary>
        ///     Gets or sets the new associated document name after checkin 
        /// </summary>
        public string NewName { get; set; }

        /// <summary>
        ///     Gets or sete the version mode to create after checkin, Major or Minor
        /// </summary>
        public CmsVersion VersionMode { get; set; }

        /// <summary>
        ///     Gets or sets the space-delimeted version label
        /// </summary>
        public string VersionLabel { get; set; }

        /// <summary>
        ///     Gets or sets the description of the changes
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        ///     Gets or sets whether the new version should be treated as current on the server
        /// </summary>
        public bool AsCurrent { get; set; }

        /// <summary>
        ///     Gets or sets the file path of the source content
        /// </summary>
        public string FromFile { get; set; }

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
                // Writes after Freeze are dropped silently, with no exception, so callers cannot
                // tell a rejected change from an accepted one.
                if (!IsFrozen)
                {
                    fRootOnly = value;
                }
            }
        }

        /// <summary>
        ///     Gets the object name
        /// </summary>
        public string ObjectName => NewName.HasValue() ? NewName : Name;

        /// <summary>
        ///     Gets the list of version labels
        /// </summary>
        public List<string> Labels
        {
            get
            {
                List<string> lst = new List<string>();
                // Throws if VersionLabel was set to null after construction. Spaces, commas and
                // semicolons all separate labels, and empty pieces are dropped, so "CURRENT,
                // draft;;x" gives three labels.
                string[] arrs = VersionLabel.Split(new[] { ' ', ',', ';' }, System.StringSplitOptions.RemoveEmptyEntries);
                lst.AddRange(arrs);
                return lst;
            }
        }

        /// <summary>
        ///     Freezes the configurable options. Further updates to the options will be ignored.
        /// </summary>
        public void Freeze()
        {
            fFrozen = true;
        }

        /// <summary>
        ///     Exports the associate document with latest modifications.
        /// </summary>
        /// <returns>Dictionary object of the associated document.</returns>
        public IDictionary<string, object> Export()
        {
            // When the document carries server data, that data is copied so adding "_FilePath"
            // does not change the document's own dictionary; otherwise a minimal set of attributes
            // is built from the id and properties.
            var dic = (Document.Data == null) ? _ExportData() : new Dictionary<string, object>(Document.Data);
            // Overwrites any existing "_FilePath" entry, so the package's path always wins.
            dic["_FilePath"] = FromFile;
            return dic;
        }
        #endregion

        #region Hidden
        private void _Initialize()
        {
            // NewName starts equal to the current name, so ObjectName returns the original name
            // unless the user changes it.
            NewName = Name;
            VersionMode = CmsVersion.Minor;
            VersionLabel = string.Empty;
            Description = string.Empty;
            AsCurrent = true;
            // Goes through the setter, which is harmless here because the package cannot be frozen
            // yet during construction.
            RootOnly = true;
            FromFile = string.Empty;
        }

        /// <summary>
        /// IsVdm is exported as computed, so it is also true for a non-VDM document when RootOnly
        /// was cleared.
        /// </summary>
        private Dictionary<string, object> _ExportData()
        {
            return new Dictionary<string, object>()
            {
                ["r_object_id"] = Id.ObjectId,
                ["i_chronicle_id"] = Id.ChronicleId,
                ["i_vstamp"] = Id.VStamp,
                ["object_name"] = Id.Name,
                ["r_version_label"] = Version,
                ["r_object_type"] = Type,
                ["a_content_type"] = Format,
                ["_IsVdm"] = IsVdm
            };
        }
        #endregion
    }
}
