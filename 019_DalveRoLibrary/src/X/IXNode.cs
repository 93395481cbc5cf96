using System;
using System.Collections.Generic;
using DalveRo.Library.Log;
using DalveRo.Library.Model;
using DalveRo.Library.Packet;

namespace DalveRo.Library.X
{
    // matching rule: 
    // for Item: Key is compared
    // for Folder: Name is compared
    // for Document, Path and Name are compared
    // use Location in any case and Uri if some service doesn't recognize Uri
    public interface IXNode
    {
        // Name of instance
        string Name { get; }

        // back pointer
        IXNode Parent { get; set; }

        // is directory, document or item 
        bool IsContainer { get; }

        // for Two-Pass Loading 
        bool ChildrenInitialized { get; }

        /// <summary>
        /// Which fields count as a match depends on the node kind, as the rules above explain.
        /// </summary>
        bool MatchByHeadId(IXId xid);
        bool MatchByHeadId(IXNode node);
        bool MatchByKey(IXId xid);
        bool MatchByKey(string key);
        bool MatchByPath(string path);

        // update only. 
        // DataUri is not updated. Only tasks will update DataUri
        // e.g. rename list item
        bool Update(IXNode node);

        // update self and reset children 
        // used for properity sheet
        // DONT use for rename document because the Uri of the children needs to be updated
        // more efficiently
        void Update(IXNode node, IEnumerable<IXNode> nodes);

        // make itself removed with the above upper layer's support
        // e.g. delete document, folder, item
        void Remove();

        /// <summary>
        /// Takes object so callers can pass any node reference; the return tells whether a child
        /// was removed.
        /// </summary>
        bool RemoveChild(object node);
        void ForEachChild(Action<IXNode> action);
        /// <summary>
        /// Applies removals, updates and additions from one sync result to this node's children.
        /// </summary>
        void AddRemoveUpdateChildren(INodeCollectionUpdateResult updateResult);

        /// <summary>
        /// Returns the nodes that were actually removed, so callers can clean up views that depend
        /// on them.
        /// </summary>
        IEnumerable<IXNode> RemoveChildren(IEnumerable<IXId> xIds);
        IEnumerable<IXNode> RemoveChildren();
        /// <summary>
        /// Returns the children that were affected, which callers use to refresh only those views.
        /// </summary>
        IEnumerable<IXNode> UpdateChildren(IEnumerable<IXNode> nodes);
        IEnumerable<IXNode> AddChildren(IEnumerable<IXNode> nodes);

        // Refresh self and reset children
        // DONT use for rename because the Uri of the children needs to be updated
        // more efficiently
        void Refresh(IXNodeActionPackage package);

        // detach itself from parent
        void Detach();

        /// <summary>
        /// Builds the path from the root down to this node, used to find the same node in another
        /// tree.
        /// </summary>
        IXIdPath CreateIdPath();
        XViewDataPacket CreateViewData();

        // set expanded=true
        IXViewData CreateViewDataForSelf();

        /// <summary>
        /// Snapshot of this node's identity that can be passed around without the tree.
        /// </summary>
        IXNodeData CreateNodeData();

        IXNode FindByHeadId(IXId xid);
        IXNode FindByHeadId(IXNode node);
        /// <summary>
        /// Walks up the parents and returns the id of the first one with the given type.
        /// </summary>
        IXId FindAncestorIdByNodeType(int nodeType);
        IXNode FindByIdPath(IXIdPath xIdPath);
        /// <summary>
        /// Writes the hit into the wrapper instead of returning it, so a recursive search can stop
        /// once it is found.
        /// </summary>
        void FindChildNodeByIdPath(IXIdPath xIdPath, ObjectWrapper<IXNode> result);
        IXNode FindChildNodeByKey(IXId xid);
        IXNode FindBy(Predicate<IXNode> pred);

        void Dump(IXLogger logger);
    }
}
