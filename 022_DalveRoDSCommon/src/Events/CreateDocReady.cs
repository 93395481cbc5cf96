/*
 * Carries a folder object, fixed when the event is constructed.
 */
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Common.Events {
    public sealed class CreateDocReady  {
        public CreateDocReady(ICmsObject folder) {
            this.Folder = folder;
        }

        public ICmsObject Folder { get; private set; }
    }
}
