using System;
using DalveRo.Kit.Cms;
using DalveRo.SPO.Domain.Cms;
using DalveRo.Kit.Extensions;
using DalveRo.Log;

namespace DalveRo.SPO.Domain.Checkin {
    /// <summary>
    /// Check-in settings for one object, with defaults of a major scheme, the mode
    /// Major and an empty comment.
    /// </summary>
    public sealed class CheckinPackage : OperationPackage {
        public CmsVersionScheme VersionScheme { get; set; } = CmsVersionScheme.Major;
        public CmsVersionMode VersionMode { get; set; } = CmsVersionMode.Major;
        public string Comment { get; set; } = string.Empty;
        public CheckinPackage(ICmsObject cmsObj, string editFilePath) : base(cmsObj) {
            EditFilePath = editFilePath;
            // derive the version scheme from the current version
            var vsstr = cmsObj.Version;
            // A dotted version such as "1.2" selects Minor (major and minor); a version with no dot keeps
            // the Major default.
            if(vsstr?.Contains(".") == true) {
                VersionScheme = CmsVersionScheme.Minor;
            } else if(!vsstr.HasValue()) {
                // An empty version selects None.
                VersionScheme = CmsVersionScheme.None;
            }
        }
        public string ListId => Object.ListId;
        public string EditFilePath { get; }
        /// <summary>
        /// Parsed anew from the object's current version on each read.
        /// </summary>
        public CmsVersion Version => new CmsVersion(Object.Version);
        public bool RetainLock { get; set; }
        public bool SkipPreview { get; set; }
    }
}
