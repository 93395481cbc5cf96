/*
 * Answers a status lookup with a chronicle ID; Exists reflects whether that ID has a value.
 */
using DalveRo.Kit.Extensions;

namespace DalveRo.SPO.Domain.Fetch {
    public sealed class FetchStatusDone : Message {
        public FetchStatusDone(Message src, string chronicleId) : base(src) => ChronicleId = chronicleId;
        public string ChronicleId { get; private set; }
        public bool Exists => ChronicleId.HasValue();
    }
}
