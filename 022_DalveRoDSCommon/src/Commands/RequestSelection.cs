/*
 * Carries one CmsId, fixed when the command is constructed.
 */
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Common.Commands {
    public sealed class RequestSelection {
        public RequestSelection(CmsId cmsId) {
            this.Id = cmsId;
        }

        public CmsId Id { get; private set; }
    }
}
