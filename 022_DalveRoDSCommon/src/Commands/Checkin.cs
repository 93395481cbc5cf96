/*
 * Holds check-in packages sorted by name and copied to an array at construction, so the source
 * sequence is read only once.
 */
using System.Collections.Generic;
using System.Linq;
using DalveRo.DS.Common.Packages;

namespace DalveRo.DS.Common.Commands {
    public sealed class Checkin {
        public Checkin(IEnumerable<CheckinPackage> pkgs) {
            this.Packages = pkgs.OrderBy(p => p.Name).ToArray();
        }

        public IEnumerable<CheckinPackage> Packages { get; private set; }
    }
}
