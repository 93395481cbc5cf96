/*
 * Provides the shared behavior of tree node view models. Each node holds a unit of work and a view
 * data object, and its display properties, actions, refresh and ordering all call protected hooks
 * that subclasses override. Nodes link upward through Parent and downward through the overridable
 * _Children, so Root, CreateIdPath and the Find methods can walk the tree in either direction.
 * Work runs as a cycle: _StartWorkCore starts it and raises change notifications, and Update
 * applies a packet's replacement view model and then finishes the work. The _Select hook runs only
 * when selection changes to true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;
using DalveRo.Library.Extension;
using DalveRo.Library.Log;
using DalveRo.Library.Model;
using DalveRo.Library.Work;
using DalveRo.Library.X;
using DalveRo.Wpf.Library.Base;
using DalveRo.Wpf.Library.Command;
using DalveRo.Wpf.Library.Packet;

namespace DalveRo.Wpf.Library.ViewModel
{
    /// <summary>
    /// Base of the tree's node view models. Display, actions, selection and loading go through
    /// overridable Core hooks; the unit of work tells whether the node waits for data.
    /// </summary>
    public abstract class XNodeViewModel : NotificationObject, IXNodeViewModel
    {
        // The key a busy node offers to cancel its work.
        private const int CancelWorkKey = 10;

        /// <summary>
        /// Assigned once in the constructor. IsWorkInProgress reads it, and _StartWorkCore,
        /// _FinishWork and CancelWork drive it.
        /// </summary>
        private readonly IUnitOfWork fWork;
        /// <summary>
        /// UpdateSelf replaces it. When it is null, Id and Name give null and HasValue gives false.
        /// </summary>
        private IXViewData fViewData;
        private bool fIsSelected;

        protected XNodeViewModel(IUnitOfWork work, IXViewData viewData)
        {
            fWork = work;
            fViewData = viewData;
        }

        #region IXNodeViewModel

        public IXId Id
        {
            get { return fViewData == null ? null : fViewData.Id; }
        }

        public IXNodeViewModel Parent { get; set; }

        public IXNodeViewModel Root
        {
            get
            {
                // Follows Parent links up to the first node that has none, so a detached node is
                // its own root.
                IXNodeViewModel node = this;
                while (node.Parent != null)
                {
                    node = node.Parent;
                }
                return node;
            }
        }

        public bool IsSelected
        {
            get { return fIsSelected; }
            set
            {
                // _Select runs only when SetValue returns true and the new value is true, so
                // clearing the selection never calls it.
                if (SetValue(ref fIsSelected, value, () => IsSelected) && value)
                {
                    _Select();
                }
            }
        }

        public bool IsWorkInProgress
        {
            get { return fWork.InProgress; }
        }

        public object ViewData
        {
            get { return fViewData; }
        }


        public string Name
        {
            get { return _NameCore(); }
        }

        public string Hint
        {
            get { return _HintCore(); }
        }

        public BitmapImage PrimaryIcon
        {
            get { return _PrimaryIconCore(); }
        }

        public string PrimaryIconHint
        {
            get { return _PrimaryIconHintCore(); }
        }

        public BitmapImage SecondaryIcon
        {
            get { return _SecondaryIconCore(); }
        }

        public string SecondaryIconHint
        {
            get { return _SecondaryIconHintCore(); }
        }

        public ActionKeySet CandidateActions
        {
            get { return _CandidateActionsCore(); }
        }

        public IXIdPath CreateIdPath()
        {
            var path = new XIdPath();
            // Adds the ids in order from this node up through each parent to the root. A node
            // whose Id is null still adds that null.
            for (IXNodeViewModel node = this; node != null; node = node.Parent)
            {
                path.Add(node.Id);
            }
            return path;
        }

        public string GetValue(string name)
        {
            return fViewData.GetStringByIndex(name);
        }

        public bool HasValue(string value, IStringMatcher matcher)
        {
            return fViewData != null && fViewData.HasValue(value, matcher);
        }

        public void DoAction(int actionKey)
        {
            _DoActionCore(actionKey);
        }

        public void DoAction(int actionKey, string arg)
        {
            _DoActionCore(actionKey, arg);
        }

        public void DoAction(int actionKey, object arg)
        {
            _DoActionCore(actionKey, arg);
        }

        public void UpdateSelf(IXNodeViewModel viewModel)
        {
            // Takes over the other view model's view data. A non-null ViewData that is not an
            // IXViewData throws InvalidCastException here. UpdateDisplay then raises change
            // notifications for all properties, so bindings re-read the name, hints and icons.
            fViewData = (IXViewData)viewModel.ViewData;
            UpdateDisplay();
        }

        public void Refresh()
        {
            _RefreshCore();
        }

        public virtual void Update(XNodeViewModelPacket packet)
        {
            // A packet without a view model only ends the work. Either way the unit of work is
            // finished, and a node whose work began in _StartWorkCore leaves its busy state here.
            if (packet.ViewModel != null)
            {
                UpdateSelf(packet.ViewModel);
            }
            _FinishWork();
        }

        public void Remove()
        {
            // The parent is asked to drop this node before the link is cleared, because clearing
            // it first would leave nothing to call RemoveChild on.
            if (Parent != null)
            {
                Parent.RemoveChild(this);
            }
            Parent = null;
        }

        /// <summary>
        /// Does nothing here. A subclass that keeps children overrides it to drop the child.
        /// </summary>
        public virtual void RemoveChild(IXNodeViewModel child)
        {
        }

        public virtual void CollapseAll()
        {
        }

        public void UpdateDisplay()
        {
            RaiseAllPropertiesChanged();
        }

        public virtual void Detach()
        {
            Parent = null;
        }

        public void CancelWork()
        {
            fWork.Cancel();
        }

        public virtual void Accept(IXNodeViewModelVisitor visitor)
        {
            // The Visit overload is chosen at compile time from the static type of this. A
            // subclass that should reach a more specific overload, such as
            // Visit(IXContainerViewModel), must override Accept.
            visitor.Visit(this);
        }

        public IXNodeViewModel FindByHeadId(IXId xid)
        {
            return Find(n => n.MatchByHeadId(xid));
        }

        public IXNodeViewModel Find(Predicate<IXNodeViewModel> pred)
        {
            // Walks depth-first, this node before its children. Because the walk is lazy, it stops
            // at the first match.
            return _SelfAndDescendants().FirstOrDefault(n => pred(n));
        }

        public IXNodeViewModel FindByIdPath(IXIdPath xIdPath)
        {
            var result = new ObjectWrapper<IXNodeViewModel>();
            // Reset lets a path that was walked before be reused. The first id must match this
            // node, and each later id selects one child a level down. Example: for ids R, A, B,
            // this node must match R, one of its children A and one of that child's children B;
            // the result is the B node, or null if A or B is missing.
            xIdPath.Reset();
            if (xIdPath.MoveNext() && MatchByHeadId(xIdPath.CurrentId))
            {
                result.Value = this;
                FindChildNodeByIdPath(xIdPath, result);
            }
            return result.Value;
        }

        /// <summary>
        /// Takes the next id of the path, one level down; stops at the last node found, or with
        /// no result when a level misses.
        /// </summary>
        public void FindChildNodeByIdPath(IXIdPath xIdPath, ObjectWrapper<IXNodeViewModel> result)
        {
            // The shared wrapper carries the result through the recursion so each level can
            // overwrite it. An empty wrapper stops the descent, as does the end of the path.
            if (result.HasValue && xIdPath.MoveNext())
            {
                // Only the first matching child is followed, so a later sibling with the same head
                // id is never reached.
                result.Value = _Children().FirstOrDefault(n => n.MatchByHeadId(xIdPath.CurrentId));
                if (result.HasValue)
                {
                    result.Value.FindChildNodeByIdPath(xIdPath, result);
                }
            }
        }

        public IEnumerable<IXNodeViewModel> FindAllByHeadId(IXId xid)
        {
            // ToList runs the walk at call time, so the result does not change when the tree
            // changes later.
            return _SelfAndDescendants().Where(n => n.MatchByHeadId(xid)).ToList();
        }

        public bool MatchByHeadId(IXId xid)
        {
            // Both ids must be present; a null on either side gives false.
            return Id != null && xid != null && Id.MatchByHeadId(xid);
        }

        public bool MatchByKey(IXId xid)
        {
            return Id != null && xid != null && Id.MatchByKey(xid);
        }

        public int Compare(IXNodeViewModel other)
        {
            return _CompareCore(other);
        }

        public bool IsAncestorOf(IXId xid)
        {
            return Id != null && Id.IsAncestorOf(xid);
        }

        public bool IsAncestorOfOrSelf(IXId xid)
        {
            return Id != null && Id.IsAncestorOfOrSelf(xid);
        }

        public virtual void Dump(IXLogger logger)
        {
            if (Id != null)
            {
                Id.Dump(logger);
            }
        }

        #endregion

        #region Overridables

        /// <summary>
        /// The view data's Name, or the id's where the view data has none.
        /// </summary>
        protected virtual string _NameCore()
        {
            // Reads a public Name property from the view data's runtime type and casts it to
            // string, which throws if the property holds a non-string value. A Name property that
            // returns null gives null. The id's name is used only when no such property exists.
            var property = fViewData == null ? null : fViewData.GetType().GetProperty("Name");
            return property != null ? (string)property.GetValue(fViewData, null) : (Id == null ? null : Id.Name);
        }

        protected virtual string _HintCore()
        {
            return Name;
        }

        protected virtual BitmapImage _PrimaryIconCore()
        {
            return null;
        }

        protected virtual string _PrimaryIconHintCore()
        {
            return null;
        }

        protected virtual BitmapImage _SecondaryIconCore()
        {
            return null;
        }

        protected virtual string _SecondaryIconHintCore()
        {
            return null;
        }

        /// <summary>
        /// The actions every node offers; subclasses add their own to the set returned.
        /// </summary>
        protected virtual ActionKeySet _CandidateActionsCore()
        {
            return new ActionKeySet();
        }

        /// <summary>
        /// Handles the actions every node has; false for any other key.
        /// </summary>
        protected virtual bool _DoActionCore(int actionKey)
        {
            // Returning true marks the key as handled. An override can call this first and handle
            // its own keys when it gets false.
            switch (actionKey)
            {
                case CancelWorkKey:
                    CancelWork();
                    return true;
                case ActionKeyCollection.RefreshView:
                    Refresh();
                    return true;
                case ActionKeyCollection.NavigateTo:
                    // On a root node, NavigateTo changes nothing but still reports the key as
                    // handled.
                    if (Parent != null)
                    {
                        Parent.IsSelected = true;
                    }
                    return true;
                case (int)NavigationCommandKey.CollapseAll:
                    // Collapses the whole tree from the root, then moves the selection to the
                    // root.
                    Root.CollapseAll();
                    Root.IsSelected = true;
                    return true;
            }
            return false;
        }

        protected virtual bool _DoActionCore(int actionKey, string arg)
        {
            return false;
        }

        /// <summary>
        /// A string argument goes to the string overload.
        /// </summary>
        protected virtual bool _DoActionCore(int actionKey, object arg)
        {
            // A null or non-string argument gives false without reaching the string overload.
            var text = arg as string;
            return text != null && _DoActionCore(actionKey, text);
        }

        protected virtual void _RefreshCore()
        {
        }

        /// <summary>
        /// Orders by name, in the current culture.
        /// </summary>
        protected virtual int _CompareCore(IXNodeViewModel other)
        {
            // string.Compare sorts a null name before any non-null name.
            return string.Compare(Name, other.Name, StringComparison.CurrentCulture);
        }

        /// <summary>
        /// Starts the node's work; null while work is already in progress.
        /// </summary>
        protected virtual IWorkPackage _StartWorkCore()
        {
            // The same handler is passed for both callbacks of the work.
            var package = fWork.Start(null, _OnWorkChanged, _OnWorkChanged);
            if (package != null)
            {
                // The notifications are also raised at once, so bindings see the busy state as
                // soon as work starts. When Start returns null, nothing is raised.
                _OnWorkChanged();
            }
            return package;
        }

        protected virtual void _Select()
        {
        }

        #endregion

        #region _ Operations

        /// <summary>
        /// Selects the node of that id in this node's tree, if it is loaded.
        /// </summary>
        protected void _FindAndSelectNode(IXId xid)
        {
            // Searches from the root, so any loaded node in the same tree can be selected, not
            // only descendants of this one. A null id selects nothing.
            var node = xid == null ? null : Root.FindByHeadId(xid);
            if (node != null)
            {
                node.IsSelected = true;
            }
        }

        /// <summary>
        /// This node or the nearest ancestor that is a T; default when there is none.
        /// </summary>
        protected T _FindSelfOrAncestorByType<T>() where T : class
        {
            for (IXNodeViewModel node = this; node != null; node = node.Parent)
            {
                var match = node as T;
                if (match != null)
                {
                    return match;
                }
            }
            return null;
        }

        protected void _FinishWork()
        {
            fWork.Finish();
        }

        /// <summary>
        /// The loaded children, without a placeholder.
        /// </summary>
        internal virtual IEnumerable<IXNodeViewModel> _Children()
        {
            // Empty for a node without children. The Find methods and the descent by id path see
            // only what an override returns here.
            return Enumerable.Empty<IXNodeViewModel>();
        }

        internal IEnumerable<IXNodeViewModel> _SelfAndDescendants()
        {
            yield return this;
            foreach (var child in _Children())
            {
                // Only XNodeViewModel children are descended into. Any other IXNodeViewModel child
                // is yielded alone, and its subtree is not searched.
                var node = child as XNodeViewModel;
                if (node != null)
                {
                    foreach (var descendant in node._SelfAndDescendants())
                    {
                        yield return descendant;
                    }
                }
                else
                {
                    yield return child;
                }
            }
        }

        private void _OnWorkChanged()
        {
            // Only these four properties are refreshed when work changes. Name, Hint and
            // PrimaryIconHint are not raised here.
            RaisePropertyChanged(() => IsWorkInProgress);
            RaisePropertyChanged(() => PrimaryIcon);
            RaisePropertyChanged(() => SecondaryIcon);
            RaisePropertyChanged(() => SecondaryIconHint);
        }

        #endregion
    }
}
