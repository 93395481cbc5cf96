/*
 * Asks to invalidate one container by ID, giving its old and new server-relative URLs; a new URL
 * with a value marks it as moved.
 */
using DalveRo.Kit.Extensions;

namespace DalveRo.SPO.Domain.Fetch {
    public sealed class InvalidateContainer : Message {
        public InvalidateContainer(Message src, string chronicleId, string oldRelUrl, string newRelUrl) : base(src) {
            (ContainerId, OldRelUrl, NewRelUrl) = (chronicleId, oldRelUrl, newRelUrl);
        }
        public string ContainerId { get; }
        public string OldRelUrl { get; }
        public string NewRelUrl { get; }
        public bool IsMoved => NewRelUrl.HasValue();
    }
}
