/*
 * Keeps export packages exactly as passed in, with no copying or sorting, so Package and IsOneDoc
 * enumerate the sequence again on each read. A target folder can be set after construction.
 */
using System.Collections.Generic;
using System.Linq;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Packages;

namespace DalveRo.DS.Common.Commands {
    public sealed class Export {
        public Export(IEnumerable<ExportPackage> pkgs) {
            this.Packages = pkgs;
        }

        public IEnumerable<ExportPackage> Packages { get; private set; }

        public ExportPackage Package { get { return this.Packages.FirstOrDefault(); } }

        public bool IsOneDoc { get { return this.Packages.Count() == 1; } }

        public string Folder { get; set; }
    }
}
