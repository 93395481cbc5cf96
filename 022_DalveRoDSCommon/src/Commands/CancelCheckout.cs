/*
 * Wraps revert packages, copied to an array and sorted once with PackageSorter.Compare at
 * construction. Package is the first package after sorting, or null when there are none. IsOneDoc
 * is true for exactly one package, and Configurable is true if any package is configurable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalveRo.DS.Common.Packages;

namespace DalveRo.DS.Common.Commands {
    public sealed class CancelCheckout {
        public CancelCheckout(IEnumerable<RevertPackage> pkgs) {
            var xs = pkgs.ToArray();
            Array.Sort(xs, PackageSorter.Compare);
            this.Packages = xs;
        }

        public IEnumerable<RevertPackage> Packages { get; private set; }

        public RevertPackage Package { get { return this.Packages.FirstOrDefault(); } }

        public bool IsOneDoc { get { return this.Packages.Count() == 1; } }

        public bool Configurable { get { return this.Packages.Any(pkg => pkg.Configurable); } }
    }
}
