/*
 * Asks to invalidate containers named by server-relative URL; Has reports whether a given URL is
 * among them.
 */
using System.Collections.Generic;
using System.Linq;
using DalveRo.Kit.Extensions;

namespace DalveRo.SPO.Domain.Fetch {
    public sealed class InvalidateContainers : Message {
        public InvalidateContainers(Message src, IEnumerable<string> relUrls) : base(src) {
            ServerRelativeUrls = relUrls;
        }
        public IEnumerable<string> ServerRelativeUrls { get; }
        /// <summary>
        /// Applies MatchUrl to each listed URL and stops at the first match; an empty list gives
        /// false.
        /// </summary>
        public bool Has(string relUrl) {
            return ServerRelativeUrls.Any(url => url.MatchUrl(relUrl));
        }
    }
}
