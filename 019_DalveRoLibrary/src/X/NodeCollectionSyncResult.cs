/*
 * Presents the nodes removed, updated and added during a synchronisation in the forms that window
 * and panel views consume: removed nodes as ids, updated or added nodes as view data.
 */
using System.Collections.Generic;
using System.Linq;
using DalveRo.Library.Model;

namespace DalveRo.Library.X {
    public sealed class NodeCollectionSyncResult : CollectionUpdateResult<IXNode, IXNode>, INodeCollectionSyncResult {
        public IEnumerable<IXNode> RemovedNodeCollection {
            get { return RemovedCollection; }
        }

        public IEnumerable<IXId> RemovedNodeIdCollection {
            // Each removed node contributes the anchor id of the id path it builds.
            get { return RemovedCollection.Select(n => n.CreateIdPath().AnchorId); }
        }

        /// <summary>
        /// ウィンドウ/パネル上のノードとの同期用。
        /// </summary>
        public IEnumerable<IXViewData> UpdatedViewDataCollection {
            // Select is deferred, so view data is created again on every enumeration.
            get { return UpdatedCollection.Select(n => n.CreateViewDataForSelf()); }
        }

        /// <summary>
        /// ウィンドウ/パネル上のノードとの同期用。
        /// </summary>
        public IEnumerable<IXViewData> AddedViewDataCollection {
            get { return AddedCollection.Select(n => n.CreateViewDataForSelf()); }
        }
    }
}
