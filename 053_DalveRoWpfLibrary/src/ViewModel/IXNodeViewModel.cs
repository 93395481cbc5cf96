using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using DalveRo.Library.Log;
using DalveRo.Library.Model;
using DalveRo.Library.Work;
using DalveRo.Library.X;
using DalveRo.Wpf.Library.Model;
using DalveRo.Wpf.Library.Packet;

namespace DalveRo.Wpf.Library.ViewModel
{
    /// <summary>
    /// A node of a tree shown in a view: its view data, display, actions, selection and the
    /// lookups over its subtree.
    /// </summary>
    public interface IXNodeViewModel
    {
        IXId Id { get; }

        IXNodeViewModel Parent { get; set; }

        IXNodeViewModel Root { get; }

        bool IsSelected { get; set; }

        bool IsWorkInProgress { get; }

        object ViewData { get; }


        string Name { get; }

        string Hint { get; }

        BitmapImage PrimaryIcon { get; }

        string PrimaryIconHint { get; }

        BitmapImage SecondaryIcon { get; }

        string SecondaryIconHint { get; }

        /// <summary>
        /// A new set on every read, so a caller may change it.
        /// </summary>
        ActionKeySet CandidateActions { get; }

        /// <summary>
        /// The ids from this node up to the root.
        /// </summary>
        IXIdPath CreateIdPath();

        /// <summary>
        /// The view data's value under that key; null when it has none.
        /// </summary>
        string GetValue(string name);

        bool HasValue(string value, IStringMatcher matcher);

        void DoAction(int actionKey);

        void DoAction(int actionKey, string arg);

        void DoAction(int actionKey, object arg);

        /// <summary>
        /// Takes over the other view model's view data.
        /// </summary>
        void UpdateSelf(IXNodeViewModel viewModel);

        void Refresh();

        /// <summary>
        /// Applies loaded data; ends the work the node started.
        /// </summary>
        void Update(XNodeViewModelPacket packet);

        /// <summary>
        /// Takes the node out of its parent.
        /// </summary>
        void Remove();

        void RemoveChild(IXNodeViewModel child);

        void CollapseAll();

        void UpdateDisplay();

        void Detach();

        void CancelWork();

        void Accept(IXNodeViewModelVisitor visitor);

        IXNodeViewModel FindByHeadId(IXId xid);

        IXNodeViewModel Find(Predicate<IXNodeViewModel> pred);

        /// <summary>
        /// The path is walked from its outermost id, which must be this node's.
        /// </summary>
        IXNodeViewModel FindByIdPath(IXIdPath xIdPath);

        void FindChildNodeByIdPath(IXIdPath xIdPath, ObjectWrapper<IXNodeViewModel> result);

        IEnumerable<IXNodeViewModel> FindAllByHeadId(IXId xid);

        bool MatchByHeadId(IXId xid);

        bool MatchByKey(IXId xid);

        int Compare(IXNodeViewModel other);

        bool IsAncestorOf(IXId xid);

        bool IsAncestorOfOrSelf(IXId xid);

        void Dump(IXLogger logger);
    }

    public interface IXContainerViewModel : IXNodeViewModel
    {
        bool IsExpanded { get; set; }

        /// <summary>
        /// True once the children are loaded and no placeholder stands in for them.
        /// </summary>
        bool HasChildren { get; }

        /// <summary>
        /// True when the children are loaded, so a sync has something to apply to.
        /// </summary>
        bool ShouldSync { get; }

        IEnumerable<IXId> ChildIds { get; }

        /// <summary>
        /// The loaded children.
        /// </summary>
        IEnumerable<IXNodeViewModel> Nodes { get; }

        void AddChildInOrder(IXNodeViewModel child);

        IXNodeViewModel FindChild(IXId xid);

        IXNodeViewModel FindChildByName(string name);

        /// <summary>
        /// This container or the first selected one below it; null when none is.
        /// </summary>
        IXContainerViewModel FindSelectedContainer();

        /// <summary>
        /// Loads and expands the containers along the path, from this one down to its anchor.
        /// </summary>
        void LoadAndExpand(IXIdPath xIdPath, IXNodeViewModelLoadService loadService);

        /// <summary>
        /// Selects the path's anchor, loading and expanding the containers above it; false when
        /// the path leads to no node.
        /// </summary>
        bool SelectDescendant(IXIdPath xIdPath, IXNodeViewModelLoadService loadService);

        IXNodeViewModelCollectionSyncResult Sync(XNodeViewModelSyncPacket packet);

        void Sync(XNodeViewModelCollectionSyncPacket packet);

        /// <summary>
        /// Collapses and drops the children, so they are loaded again on the next expand.
        /// </summary>
        void Unload();

        void UnloadChildren();

        void RemoveChildren(IEnumerable<IXId> xIds);

        void UpdateSelfAndUnload(IXNodeViewModel viewModel);
    }

    /// <summary>
    /// Visits a subtree: a container is visited before its children.
    /// </summary>
    public interface IXNodeViewModelVisitor
    {
        void Visit(IXNodeViewModel node);

        void Visit(IXContainerViewModel container);
    }

    /// <summary>
    /// Builds update packets for nodes from the data the domain holds.
    /// </summary>
    public interface IXNodeViewModelLoadService
    {
        XNodeViewModelPacket CreateNodeViewModelUpdateInfo(IXId xid);

        XNodeViewModelPacket CreateContainerViewModelUpdateInfo(IXId xid);

        XNodeViewModelPacket CreateSearchResultViewModelUpdateInfo(IXId xid);
    }
}
