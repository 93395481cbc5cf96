using System;
using DalveRo.DS.Common.Packages;

namespace DalveRo.DS.Common.Commands {
    /// <summary>
    /// The order of the packages a command lists: by document name, case-insensitive.
    /// </summary>
    public static class PackageSorter {
        public static int Compare(CheckoutPackage x, CheckoutPackage y) {
            return StringComparer.OrdinalIgnoreCase.Compare(x.Name, y.Name);
        }

        public static int Compare(RevertPackage x, RevertPackage y) {
            return StringComparer.OrdinalIgnoreCase.Compare(x.Name, y.Name);
        }
    }
}
