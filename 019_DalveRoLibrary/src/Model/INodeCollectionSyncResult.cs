/*
 * Declares the result of syncing a node collection: whether it took effect, which nodes and ids
 * were removed, and which view data was updated or added.
 */
using System.Collections.Generic;
using DalveRo.Library.X;

namespace DalveRo.Library.Model
{
    public interface INodeCollectionSyncResult
    {
        bool IsEffective { get; }
        IEnumerable<IXNode> RemovedNodeCollection { get; }
        IEnumerable<IXId> RemovedNodeIdCollection { get; }
        IEnumerable<IXViewData> UpdatedViewDataCollection { get; }
        IEnumerable<IXViewData> AddedViewDataCollection { get; }
    }
}
