/*
 * Holds view packages sorted by name and copied to an array at construction, so the source is read
 * only once.
 */
using System.Collections.Generic;
using System.Linq;
using DalveRo.DS.Common.Packages;

namespace DalveRo.DS.Common.Commands {
    public sealed class ViewDoc {
        public ViewDoc(IEnumerable<ViewDocPackage> pkgs) {
            this.Packages = pkgs.OrderBy(p => p.Name).ToArray();
        }

        public IEnumerable<ViewDocPackage> Packages { get; private set; }
    }
}
