/*
 * Keeps fetch packages exactly as passed in, with no copying or ordering applied.
 */
using System.Collections.Generic;
using DalveRo.DS.Common.Packages;

namespace DalveRo.DS.Common.Commands {
    public sealed class Fetch {
        public Fetch(IEnumerable<FetchPackage> pkgs) {
            this.Packages = pkgs;
        }

        public IEnumerable<FetchPackage> Packages { get; private set; }
    }
}
