/*
 * Reports, by chronicle ID, the containers that were invalidated; the sequence is kept as given.
 */
using System.Collections.Generic;

namespace DalveRo.SPO.Domain.Fetch {
    public sealed class ContainersInvalidated : Message {
        public ContainersInvalidated(Message src, IEnumerable<string> chronicleIds) : base(src) {
            ChronicleIds = chronicleIds;
        }
        public IEnumerable<string> ChronicleIds { get; }
    }
}
