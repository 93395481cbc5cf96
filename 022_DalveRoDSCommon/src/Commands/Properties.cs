/*
 * Carries a properties package, which can be set after construction.
 */
using DalveRo.DS.Common.Packages;

namespace DalveRo.DS.Common.Commands {
    public sealed class Properties {
        public PropertiesPackage Package { get; set; }
    }
}
