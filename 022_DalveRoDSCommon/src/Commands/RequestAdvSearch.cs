/*
 * Carries one advanced-search package, fixed when the command is constructed.
 */
using DalveRo.DS.Common.Packages;

namespace DalveRo.DS.Common.Commands {
    public sealed class RequestAdvSearch {
        public RequestAdvSearch(AdvSearchPackage pkg) {
            this.Package = pkg;
        }

        public AdvSearchPackage Package { get; private set; }
    }
}
