using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Resman.Docbase
{
    /// <summary>
    /// One node of the repository tree and one row of the object list. The hidden root holds the
    /// tree proxy; every other node reaches the tree through its parent. A container starts with
    /// one dummy child, so the tree shows an expander before its children are fetched.
    /// </summary>
    internal sealed class ObjectItem : BindableBase, IPurgeable
    {
        private ICmsObject fObject;
        private ObjectItem fParent;
        private ObjectTreeProxy fTree;
        private ObservableCollection<ObjectItem> fChildren;
        private bool fIsExpanded;
        private bool fIsSelected;
        private bool fIsBusy;
        private static long sSeed;

        /// <summary>
        /// The root
        /// </summary>
        public ObjectItem(ObjectTreeProxy tree) : this(CmsObjectDummy.Instance, null)
        {
            fTree = tree;
            fChildren = new ObservableCollection<ObjectItem>();
        }

        public ObjectItem(ICmsObject obj, ObjectItem parent)
        {
            fObject = obj;
            fParent = parent;
            Sid = ++sSeed;
            if (obj.IsContainer)
            {
                fChildren = new ObservableCollection<ObjectItem> { new ObjectItem(CmsObjectDummy.Instance, this) };
            }
        }

        public void Purge()
        {
            fTree?.Purge();
            fChildren?.ForEach(child => child.Purge());
            fChildren = null;
            fTree = null;
            fParent = null;
        }

        public long Sid { get; }
        public ICmsObject Object => fObject;
        /// <summary>
        /// The object's attributes as text, for the list filter and the drag format.
        /// </summary>
        public IDictionary<string, string> Data => fObject.Data?.ToDictionary(kv => kv.Key, kv => kv.Value?.ToString());
        public CmsId Id => fObject.Id;
        public string Name => fObject.Name;
        public CmsType BaseType => fObject.BaseType;
        public bool IsCurrent => fObject.IsCurrent;
        public bool IsContainer => fObject.IsContainer;
        public bool IsDocument => fObject.IsDocument;
        public bool IsVdm => fObject.IsVdm();
        /// <summary>
        /// Checked out by this user: opened for editing without asking.
        /// </summary>
        public bool IsEditable => fObject.Lock == CmsLock.Self;
        /// <summary>
        /// Checked out by another user: only viewing is possible.
        /// </summary>
        public bool IsReadOnly => fObject.Lock == CmsLock.Other;
        public bool IsDummy => fObject == CmsObjectDummy.Instance && fParent != null;
        public ObjectItem Parent => fParent;

        /// <summary>
        /// The repository path: each level adds its name, so a cabinet is "/Name".
        /// </summary>
        public string Path => fParent == null ? string.Empty : fParent.Path + "/" + Name;

        /// <summary>
        /// Null for a document; a lazy sequence is materialized once.
        /// </summary>
        public IEnumerable<ObjectItem> Children
        {
            get { return fChildren; }
            set
            {
                fChildren = value == null ? null : new ObservableCollection<ObjectItem>(value);
                OnPropertyChanged(nameof(Children));
                OnPropertyChanged(nameof(ChildrenView));
                OnPropertyChanged(nameof(ItemsView));
            }
        }

        /// <summary>
        /// The rows of the object list when this item is its container.
        /// </summary>
        public ICollectionView ChildrenView => fChildren == null ? null : CollectionViewSource.GetDefaultView(fChildren);

        /// <summary>
        /// The tree's children of this item: containers only, or every item in the one-pane layout.
        /// </summary>
        public ICollectionView ItemsView
        {
            get
            {
                if (fChildren == null) return null;
                var view = new CollectionViewSource { Source = fChildren }.View;
                if (_Tree?.Mode != ObjectTreeMode.AllItems)
                {
                    view.Filter = o => ((ObjectItem)o).IsContainer;
                }
                return view;
            }
        }

        public object Icon => _Tree?.Images?.TypeIcon(fObject);

        public IDictionary<string, object> ViewData
        {
            get
            {
                var data = fObject.Data == null ? new Dictionary<string, object>() : new Dictionary<string, object>(fObject.Data);
                data["Lock"] = fObject.Lock;
                return data;
            }
        }

        public bool IsBusy
        {
            get { return fIsBusy; }
            set { if (SetProperty(ref fIsBusy, value)) OnPropertyChanged(() => IsBusy); }
        }

        /// <summary>
        /// Expanding a container that holds only its dummy child fetches the children.
        /// </summary>
        public bool IsExpanded
        {
            get { return fIsExpanded; }
            set
            {
                if (SetProperty(ref fIsExpanded, value) && value && _NotLoaded)
                {
                    _Fetch(false);
                }
            }
        }

        /// <summary>
        /// A selected item is announced by the tree; a container not loaded yet is fetched.
        /// </summary>
        public bool IsSelected
        {
            get { return fIsSelected; }
            set
            {
                if (SetProperty(ref fIsSelected, value) && value)
                {
                    if (_NotLoaded) _Fetch(false);
                    _Tree?.NotifyItemChanged(this);
                }
            }
        }

        public ObjectItem FindChild(CmsId id)
        {
            return fChildren?.FirstOrDefault(child => !child.IsDummy && child.Id == id);
        }

        /// <summary>
        /// Selects the child in the list that shows this container; unknown ids are ignored.
        /// </summary>
        public void SelectChild(CmsId id)
        {
            var child = FindChild(id);
            if (child != null)
            {
                _Tree?.NotifyItemSelected(child);
            }
        }

        public void Refresh()
        {
            _Fetch(true);
        }

        public void RefreshMenu()
        {
            _Tree?.FetchMenu(Id, fParent?.BaseType == CmsType.Vdm, IsBusy);
        }

        /// <summary>
        /// The fetched object replaces this one and ends the busy state.
        /// </summary>
        public void Sync(ICmsObject obj)
        {
            fObject = obj;
            StopWork();
            OnPropertyChanged(nameof(Name));
            OnPropertyChanged(nameof(ViewData));
            OnPropertyChanged(nameof(Icon));
        }

        public void StopWork()
        {
            IsBusy = false;
        }

        private ObjectTreeProxy _Tree => fTree ?? fParent?._Tree;

        private bool _NotLoaded => fChildren != null && !IsBusy && fChildren.Any(child => child.IsDummy);

        /// <summary>
        /// The reply (FolderUpdated, VdmUpdated, DocumentsUpdated) syncs this item through the
        /// tree and ends the busy state.
        /// </summary>
        private void _Fetch(bool forced)
        {
            var tree = _Tree;
            if (tree == null || fParent == null || Id == null) return;
            IsBusy = true;
            switch (BaseType)
            {
                case CmsType.Cabinet:
                case CmsType.Folder:
                    tree.FetchFolder(Id, forced);
                    break;
                case CmsType.Vdm:
                    tree.FetchVdm(Id, IsCurrent, forced);
                    break;
                default:
                    tree.FetchDocument(Id, IsCurrent);
                    break;
            }
        }
    }
}
