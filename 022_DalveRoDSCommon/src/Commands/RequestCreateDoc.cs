/*
 * Carries a folder object, fixed when the command is constructed.
 */
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Common.Commands {
    public sealed class RequestCreateDoc {
        public RequestCreateDoc(ICmsObject folder) {
            this.Folder = folder;
        }

        public ICmsObject Folder { get; private set; }
    }
}
