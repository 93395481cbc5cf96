/*
 * Mutable request to sync a resource collection after the action named by ActionKey.
 */
using DalveRo.Library.Model;
using DalveRo.Library.X;

namespace DalveRo.SP.Common.Event
{
    public sealed class ResourceCollectionSyncRequestedEvent
    {
        #region Public Properties

        public int ActionKey { get; set; }

        public INodeCollectionSyncResult SyncInfo { get; set; }

        #endregion
    }
}
