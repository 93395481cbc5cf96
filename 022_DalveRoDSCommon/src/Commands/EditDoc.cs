/*
 * Wraps checkout packages, copied to an array and sorted with PackageSorter.Compare at
 * construction. Package is the first after sorting, or null when empty; IsOneDoc needs exactly one
 * package, and Configurable needs any package to be configurable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalveRo.DS.Common.Packages;

namespace DalveRo.DS.Common.Commands {
    public sealed class EditDoc {
        public EditDoc(IEnumerable<CheckoutPackage> pkgs) {
            var xs = pkgs.ToArray();
            Array.Sort(xs, PackageSorter.Compare);
            this.Packages = xs;
        }

        public IEnumerable<CheckoutPackage> Packages { get; private set; }

        public CheckoutPackage Package { get { return this.Packages.FirstOrDefault(); } }

        public bool IsOneDoc { get { return this.Packages.Count() == 1; } }

        public bool Configurable { get { return this.Packages.Any(pkg => pkg.Configurable); } }
    }
}
