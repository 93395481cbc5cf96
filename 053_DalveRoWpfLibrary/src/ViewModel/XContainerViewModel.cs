using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DalveRo.Library.Extension;
using DalveRo.Library.Log;
using DalveRo.Library.Model;
using DalveRo.Library.Work;
using DalveRo.Library.X;
using DalveRo.Wpf.Library.Command;
using DalveRo.Wpf.Library.Model;
using DalveRo.Wpf.Library.Packet;

namespace DalveRo.Wpf.Library.ViewModel
{
    /// <summary>
    /// Base of the container view models. The children load lazily: until they are loaded a
    /// placeholder stands in for them, and expanding the container asks for them through
    /// _LoadChildrenCore; Update then fills them in.
    /// </summary>
    public abstract class XContainerViewModel : XNodeViewModel, IXContainerViewModel
    {
        private readonly ObservableCollection<IXNodeViewModel> fChildren = new ObservableCollection<IXNodeViewModel>();
        private bool fIsExpanded;

        protected XContainerViewModel(IUnitOfWork work, IXViewData viewData)
            : base(work, viewData)
        {
            fChildren.Add(DummyXNodeViewModel.Instance);
        }

        /// <summary>
        /// The children as a tree shows them, the placeholder included while they are not loaded.
        /// </summary>
        public ObservableCollection<IXNodeViewModel> Children
        {
            get { return fChildren; }
        }

        public IEnumerable<IXContainerViewModel> Containers
        {
            get { return Nodes.OfType<IXContainerViewModel>(); }
        }

        /// <summary>
        /// True while the children have not been loaded.
        /// </summary>
        public bool ShouldLoad
        {
            get { return fChildren.Contains(DummyXNodeViewModel.Instance); }
        }

        #region IXContainerViewModel

        public bool IsExpanded
        {
            get { return fIsExpanded; }
            set
            {
                if (SetValue(ref fIsExpanded, value, () => IsExpanded))
                {
                    RaisePropertyChanged(() => PrimaryIcon);
                    if (value && ShouldLoad)
                    {
                        _LoadChildrenCore();
                    }
                }
            }
        }

        public bool HasChildren
        {
            get { return Nodes.Any(); }
        }

        public bool ShouldSync
        {
            get { return !ShouldLoad; }
        }

        public IEnumerable<IXId> ChildIds
        {
            get { return Nodes.Select(n => n.Id).ToList(); }
        }

        public IEnumerable<IXNodeViewModel> Nodes
        {
            get { return fChildren.Where(n => n != DummyXNodeViewModel.Instance); }
        }

        /// <summary>
        /// Inserts the child before the first one it sorts ahead of.
        /// </summary>
        public void AddChildInOrder(IXNodeViewModel child)
        {
            child.Parent = this;
            var next = Nodes.FirstOrDefault(n => child.Compare(n) < 0);
            if (next == null)
            {
                fChildren.Add(child);
            }
            else
            {
                fChildren.Insert(fChildren.IndexOf(next), child);
            }
            RaisePropertyChanged(() => HasChildren);
        }

        public IXNodeViewModel FindChild(IXId xid)
        {
            return Nodes.FirstOrDefault(n => n.MatchByHeadId(xid));
        }

        public IXNodeViewModel FindChildByName(string name)
        {
            return Nodes.FirstOrDefault(n => n.Name.Match(name));
        }

        public IXContainerViewModel FindSelectedContainer()
        {
            return (IXContainerViewModel)Find(n => n.IsSelected && n is IXContainerViewModel);
        }

        public void LoadAndExpand(IXIdPath xIdPath, IXNodeViewModelLoadService loadService)
        {
            xIdPath.Reset();
            if (!xIdPath.MoveNext() || !MatchByHeadId(xIdPath.CurrentId))
            {
                return;
            }
            IXContainerViewModel container = this;
            while (container != null)
            {
                _LoadFrom(container, loadService);
                container.IsExpanded = true;
                container = xIdPath.MoveNext() ? container.FindChild(xIdPath.CurrentId) as IXContainerViewModel : null;
            }
        }

        public bool SelectDescendant(IXIdPath xIdPath, IXNodeViewModelLoadService loadService)
        {
            return _SelectDescendantCore(xIdPath, loadService);
        }

        /// <summary>
        /// Removes, updates and adds the changed children; nothing while they are not loaded.
        /// </summary>
        public IXNodeViewModelCollectionSyncResult Sync(XNodeViewModelSyncPacket packet)
        {
            var removed = new List<IXNodeViewModel>();
            var added = new List<IXNodeViewModel>();
            if (ShouldSync)
            {
                var sync = packet.SyncResult;
                foreach (var child in sync.RemovedNodeIdCollection.Select(FindChild).Where(c => c != null).ToList())
                {
                    RemoveChild(child);
                    removed.Add(child);
                }
                foreach (var viewData in sync.UpdatedViewDataCollection)
                {
                    var child = FindChild(viewData.Id);
                    if (child != null)
                    {
                        child.UpdateSelf(packet.Factory(viewData));
                    }
                }
                foreach (var viewData in sync.AddedViewDataCollection.Where(v => FindChild(v.Id) == null))
                {
                    var child = packet.Factory(viewData);
                    AddChildInOrder(child);
                    added.Add(child);
                }
                _FinishChildrenUpdateCore();
            }
            return new XNodeViewModelCollectionSyncResult(removed, added);
        }

        /// <summary>
        /// Applies the changes anywhere below this container: removed and updated nodes are
        /// matched by id wherever they are loaded; an added node goes into the deepest loaded
        /// container above it.
        /// </summary>
        public void Sync(XNodeViewModelCollectionSyncPacket packet)
        {
            var sync = packet.SyncResult;
            foreach (var xid in sync.RemovedNodeIdCollection)
            {
                foreach (var node in FindAllByHeadId(xid).Where(n => n != this))
                {
                    node.Remove();
                }
            }
            foreach (var viewData in sync.UpdatedViewDataCollection)
            {
                foreach (var node in FindAllByHeadId(viewData.Id))
                {
                    node.UpdateSelf(packet.Factory(viewData));
                }
            }
            foreach (var viewData in sync.AddedViewDataCollection)
            {
                var parent = _SelfAndDescendants().OfType<XContainerViewModel>()
                    .Where(c => c != this && c.ShouldSync && c.IsAncestorOf(viewData.Id))
                    .LastOrDefault(c => !c.Nodes.Any(n => n.IsAncestorOfOrSelf(viewData.Id)));
                if (parent != null)
                {
                    parent.AddChildInOrder(packet.Factory(viewData));
                }
            }
        }

        public void Unload()
        {
            IsExpanded = false;
            _ResetChildren();
        }

        public void UnloadChildren()
        {
            Containers.ToList().ForEach(c => c.Unload());
        }

        public void RemoveChildren(IEnumerable<IXId> xIds)
        {
            foreach (var child in xIds.Select(FindChild).Where(c => c != null).ToList())
            {
                RemoveChild(child);
            }
        }

        public void UpdateSelfAndUnload(IXNodeViewModel viewModel)
        {
            UpdateSelf(viewModel);
            Unload();
        }

        #endregion

        #region XNodeViewModel

        /// <summary>
        /// Takes the loaded children: one that is there already keeps its view model and takes
        /// the new view data; they are put in this container's order unless the packet disables
        /// it.
        /// </summary>
        public override void Update(XNodeViewModelPacket packet)
        {
            if (packet.ViewModelCollection != null)
            {
                var children = packet.ViewModelCollection.Select(vm => _Merge(vm)).ToList();
                if (!packet.BuildInSortDisabled)
                {
                    children = children.OrderBy(c => c, Comparer<IXNodeViewModel>.Create((a, b) => a.Compare(b))).ToList();
                }
                fChildren.Clear();
                foreach (var child in children)
                {
                    child.Parent = this;
                    fChildren.Add(child);
                }
            }
            base.Update(packet);
            if (packet.ViewModelCollection != null)
            {
                _FinishChildrenUpdateCore();
                RaisePropertyChanged(() => HasChildren);
            }
        }

        public override void RemoveChild(IXNodeViewModel child)
        {
            if (fChildren.Remove(child) && child != DummyXNodeViewModel.Instance)
            {
                child.Parent = null;
                RaisePropertyChanged(() => HasChildren);
            }
        }

        public override void CollapseAll()
        {
            IsExpanded = false;
            foreach (var container in Containers)
            {
                container.CollapseAll();
            }
        }

        public override void Detach()
        {
            foreach (var child in Nodes)
            {
                child.Detach();
            }
            base.Detach();
        }

        public override void Accept(IXNodeViewModelVisitor visitor)
        {
            visitor.Visit((IXContainerViewModel)this);
            foreach (var child in Nodes.ToList())
            {
                child.Accept(visitor);
            }
        }

        public override void Dump(IXLogger logger)
        {
            base.Dump(logger);
            foreach (var child in Nodes)
            {
                child.Dump(logger);
            }
        }

        /// <summary>
        /// Collapse folds the container and selects it; ExpandAll unfolds it with every loaded
        /// container below it.
        /// </summary>
        protected override bool _DoActionCore(int actionKey)
        {
            switch (actionKey)
            {
                case ActionKeyCollection.Collapse:
                    IsExpanded = false;
                    IsSelected = true;
                    return true;
                case (int)NavigationCommandKey.ExpandAll:
                    _SelfAndDescendants().OfType<IXContainerViewModel>().ToList().ForEach(c => c.IsExpanded = true);
                    return true;
            }
            return base._DoActionCore(actionKey);
        }

        protected sealed override void _Select()
        {
            _SelectCore();
        }

        internal override IEnumerable<IXNodeViewModel> _Children()
        {
            return Nodes;
        }

        #endregion

        #region Overridables

        /// <summary>
        /// Runs when the container becomes selected.
        /// </summary>
        protected virtual ProcessMode _SelectCore()
        {
            return _SelectSelf(null);
        }

        /// <summary>
        /// Asks for the children; the subclasses start the load.
        /// </summary>
        protected virtual void _LoadChildrenCore()
        {
        }

        /// <summary>
        /// Runs after the children were loaded or synced.
        /// </summary>
        protected virtual void _FinishChildrenUpdateCore()
        {
        }

        /// <summary>
        /// Walks the path down from this container, loading and expanding the containers on the
        /// way, and selects the node at its end.
        /// </summary>
        protected virtual bool _SelectDescendantCore(IXIdPath xIdPath, IXNodeViewModelLoadService loadService)
        {
            xIdPath.Reset();
            if (!xIdPath.MoveNext() || !MatchByHeadId(xIdPath.CurrentId))
            {
                return false;
            }
            IXNodeViewModel node = this;
            while (xIdPath.MoveNext())
            {
                var container = node as IXContainerViewModel;
                if (container == null)
                {
                    return false;
                }
                _LoadFrom(container, loadService);
                container.IsExpanded = true;
                node = container.FindChild(xIdPath.CurrentId);
                if (node == null)
                {
                    return false;
                }
            }
            node.IsSelected = true;
            return true;
        }

        #endregion

        #region _ Operations

        /// <summary>
        /// Completes a selection: loads the children when the packet asks for them. Returns Done.
        /// </summary>
        protected ProcessMode _SelectSelf(XContainerSelectionChangePacket packet)
        {
            if (packet != null && packet.LoadRequestMode == LoadRequestMode.Requested && ShouldLoad)
            {
                _LoadChildrenCore();
            }
            return ProcessMode.Done;
        }

        /// <summary>
        /// Drops the children and puts the placeholder back, so they are loaded again.
        /// </summary>
        protected void _ResetChildren()
        {
            foreach (var child in Nodes.ToList())
            {
                RemoveChild(child);
            }
            if (!ShouldLoad)
            {
                fChildren.Add(DummyXNodeViewModel.Instance);
            }
            RaisePropertyChanged(() => HasChildren);
        }

        protected void _UpdateDisplayForChildren()
        {
            foreach (var child in Nodes)
            {
                child.UpdateDisplay();
            }
        }

        #endregion

        private IXNodeViewModel _Merge(IXNodeViewModel loaded)
        {
            var existing = FindChild(loaded.Id);
            if (existing == null)
            {
                return loaded;
            }
            existing.UpdateSelf(loaded);
            return existing;
        }

        /// <summary>
        /// Fills a container that is not loaded from the data the domain holds; where it holds
        /// no children yet, expanding the container fetches them.
        /// </summary>
        private static void _LoadFrom(IXContainerViewModel container, IXNodeViewModelLoadService loadService)
        {
            var node = container as XContainerViewModel;
            if (node != null && node.ShouldLoad)
            {
                var packet = loadService.CreateContainerViewModelUpdateInfo(node.Id);
                if (packet != null && packet.ViewModelCollection != null && packet.ViewModelCollection.Any())
                {
                    node.Update(packet);
                }
            }
        }
    }
}
