/*
 * Names a folder by its CmsId, which can be set.
 */
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Common.Commands {
    public sealed class RefreshFolder {
        public CmsId FolderId { get; set; }
    }
}
