/*
 * Carries one saved-search package, fixed when the command is constructed.
 */
using DalveRo.DS.Common.Packages;

namespace DalveRo.DS.Common.Commands {
    public sealed class RequestSavedSearch {
        public RequestSavedSearch(SavedSearchPackage pkg) {
            this.Package = pkg;
        }

        public SavedSearchPackage Package { get; private set; }
    }
}
