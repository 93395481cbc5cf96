/*
 * Carries one delete package, fixed when the command is constructed.
 */
using DalveRo.DS.Common.Packages;

namespace DalveRo.DS.Common.Commands {
    public sealed class Delete {
        public Delete(DeletePackage pkg) {
            this.Package = pkg;
        }

        public DeletePackage Package { get; private set; }
    }
}
