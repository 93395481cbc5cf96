/*
 * Carries one import package, fixed when the command is constructed.
 */
using DalveRo.DS.Common.Packages;

namespace DalveRo.DS.Common.Commands {
    public sealed class Import {
        public Import(ImportPackage pkg) {
            this.Package = pkg;
        }

        public ImportPackage Package { get; private set; }
    }
}
