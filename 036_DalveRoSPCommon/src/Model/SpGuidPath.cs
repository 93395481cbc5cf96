/*
 * Holds a web, list and item GUID as a path of up to three levels, with Guid.Empty for any level
 * not given.
 */
using System;
using System.Linq;
using DalveRo.Library.Extension;
using System.Diagnostics.CodeAnalysis;

namespace DalveRo.SP.Common.Model {
    public sealed class SpGuidPath {
        public SpGuidPath() : this(Guid.Empty, Guid.Empty, Guid.Empty) { }
        public SpGuidPath(Guid webGuid) : this(webGuid, Guid.Empty, Guid.Empty) {}
        public SpGuidPath(Guid webGuid, Guid listGuid) : this(webGuid, listGuid, Guid.Empty) {}
        public SpGuidPath(Guid webGuid, Guid listGuid, Guid itemGuid) {
            WebGuid = webGuid;
            ListGuid = listGuid;
            ItemGuid = itemGuid;
        }
        public SpGuidPath(string path) {
            var tokens = (path ?? string.Empty).Tokenize();
            var count = tokens.Count();
            // Tokens past the third are ignored. A token that is not GUID text makes new Guid
            // throw FormatException.
            WebGuid = count > 0 ? new Guid(tokens[0]) : Guid.Empty; 
            ListGuid = count > 1 ? new Guid(tokens[1]) : Guid.Empty; 
            ItemGuid = count > 2 ? new Guid(tokens[2]) : Guid.Empty; 
        }

        public Guid WebGuid { get; private set; }
        public Guid ListGuid { get; private set; }
        public Guid ItemGuid { get; private set; }
        public bool IsValid { get { return WebGuid != Guid.Empty; } }

        /// <summary>
        /// Returns null unless both paths have a web GUID. Otherwise the result is true only when
        /// all three levels are equal, so the same web and list with one item Empty gives false.
        /// </summary>
        public bool? Match(SpGuidPath other) {
            if (IsValid && other.IsValid) {
                return WebGuid == other.WebGuid && ListGuid == other.ListGuid && ItemGuid == other.ItemGuid;
            }
            return null;
        }

        public override string ToString() {
            return string.Empty;
        }
    }
}
