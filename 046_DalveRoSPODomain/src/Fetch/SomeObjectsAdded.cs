/*
 * Carries a sync result, like ObjectsAdded, under a separate message type.
 */
using DalveRo.SPO.Domain.Cms;

namespace DalveRo.SPO.Domain.Fetch {
    public sealed class SomeObjectsAdded : Message {
        public SomeObjectsAdded(Message src, CmsSyncResult result) : base(src) { SyncResult = result; }
        public CmsSyncResult SyncResult { get; }
    }
}
