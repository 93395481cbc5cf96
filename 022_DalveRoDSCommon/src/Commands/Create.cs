/*
 * Carries one create package, fixed when the command is constructed.
 */
using DalveRo.DS.Common.Packages;

namespace DalveRo.DS.Common.Commands {
    public sealed class Create {
        public Create(CreatePackage pkg) {
            this.Package = pkg;
        }

        public CreatePackage Package { get; private set; }
    }
}
