/*
 * Wraps a CMS object as a bindable node of a hierarchical view. The parent is either another node
 * or, for the root, an ObjectTreeProxy. Container nodes start with a single placeholder child.
 * Expanding a node that is not loaded marks it busy, clears its children and asks the tree proxy
 * to fetch by base type; Sync or StopWork later clears the busy flag. Icons, selection notices,
 * fetches and the shared ContainerOnlyChildren flag are all reached by walking up the parents to
 * the tree proxy.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Fetch;
using DalveRo.Kit;
using DalveRo.Kit.Cms;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.Kit.Models;

namespace DalveRo.SPO.View.Docbase
{
    internal sealed class ObjectItem : BindableBase, IPurgeable, IObjectItem, IComparable<ObjectItem>
    {
        private        ICmsObject                  fCmsObj;
        private        object                      fParent;
        private        ObjectItemCollection        fChildren;
        /// <summary>
        /// Created on first write through the string indexer; reads before that return null.
        /// </summary>
        private        IDictionary<string, string> fTag;
        private        bool                        fIsSelected;
        private        bool                        fIsSelected2;
        private        bool                        fIsExpanded;
        private        bool                        fIsBusy;
        /// <summary>
        /// Shared by all instances and incremented once per construction, placeholders and roots
        /// included, so the first node gets Sid 1.
        /// </summary>
        private static int                         fSeed;

        public ObjectItem(ICmsObject cmsObj, object parent)
        {
            if (cmsObj == null)
            {
                throw new ArgumentNullException(nameof(cmsObj));
            }
                        
            fCmsObj = cmsObj;
            fParent = parent;
            Sid     = ++fSeed;

            // Must come after fCmsObj and fParent are set, because it reads the object and builds
            // a placeholder whose parent is this node.
            _Initialize();
        }

        /// <summary>
        /// A dummy child
        /// </summary>        
        private ObjectItem(ObjectItem parent) : this(CmsObjectDummy.Instance, parent)
        {    
        }

        /// <summary>
        /// The root
        /// </summary>        
        public ObjectItem(ObjectTreeProxy tree) : this(CmsObjectDummy.Instance, tree)
        {
        }

        /// <summary>
        /// A root also purges its tree proxy, and the child collection purges the descendants.
        /// Afterwards members that read fCmsObj are not usable.
        /// </summary>
        public void Purge()
        {
            (fParent as ObjectTreeProxy)?.Purge();
            fChildren?.Purge();

            fCmsObj   = null;
            fParent   = null;
            fChildren = null;
        }

        #region Properties - basic
        public int   Sid              { get; }
        public CmsId Id               => fCmsObj.Id;
        public string    ChronicleId      => fCmsObj.ChronicleId;
        public string    Name             => fCmsObj.Name;
        public string    ServerRelativeUrl=> fCmsObj.ServerRelativeUrl;
        public CmsType   BaseType         => fCmsObj.BaseType;
        public string    Format           => fCmsObj.Format;
        public CmsLock   Lock             => fCmsObj.Lock;
        /// <summary>
        /// Returns the ancestor just below the root. Example: for root R, web W, list L, folder F,
        /// F.Entry is W, because W.Parent is R and R.Parent is null (R's parent is a proxy, not an
        /// item). The root itself returns null.
        /// </summary>
        public IObjectItem Entry
        {
            get
            {
                if (Parent == null)
                {
                    return null;
                }

                for (IObjectItem item = this; item != null; item = item.Parent)
                {
                    if (item.Parent.Parent == null)
                    {
                        return item;
                    }
                }

                return null;
            }
        }
        public IObjectItem Parent => fParent as IObjectItem;
        IEnumerable<IObjectItem> IObjectItem.Children => fChildren;
        public IObjectItem     FirstChild             => fChildren?.FirstOrDefault();
        /// <summary>
        /// Per-node string tags; _Refresh reads the "EntryId" tag of the entry node.
        /// </summary>
        public string          this[string key]
        {
            get => fTag?[key];
            set
            {
                fTag = fTag ?? new Dictionary<string, string>();
                fTag[key] = value;
            }
        }
        #endregion

        #region Properties - flags
        public bool IsLoaded            => !IsBusy && !NotLoaded;
        public bool IsContainer         => fCmsObj.IsContainer;
        public bool IsFolder            => fCmsObj.BaseType == CmsType.Folder;
        public bool IsDocument          => fCmsObj.IsDocument;
        /// <summary>
        /// The root also wraps the dummy object but has no item parent, so only placeholder
        /// children count as dummies.
        /// </summary>
        public bool IsDummy             => fCmsObj is CmsObjectDummy && Parent != null;
        public bool IsEditable          => fCmsObj.IsEditable;
        public bool IsReadOnly          => fCmsObj.IsReadOnly;
        public bool IsRoot              => fParent is ObjectTreeProxy;
        /// <summary>
        /// True for the root (null == null) and for its direct children, whose parent is the root.
        /// </summary>
        public bool IsTop               => Parent?.Parent == null;
        public bool IsFirstChild        => ReferenceEquals(this, Parent?.Children.FirstOrDefault());
        public bool IsLastChild         => ReferenceEquals(this, Parent?.Children.LastOrDefault());
        /// <summary>
        /// Stored on the tree proxy, so a value set through any node applies to all nodes.
        /// </summary>
        public bool ContainerOnlyChildren
        {
            get => Tree.ContainerOnlyChildren;
            set => Tree.ContainerOnlyChildren = value;
        }
        #endregion

        #region Methods - population
        /// <summary>
        /// Returns false with no change while busy or never loaded. Otherwise it optionally
        /// collapses, then resets the children to a single placeholder.
        /// </summary>
        public bool Invalidate(bool collapse)
        {
            if (NotLoaded)
            {
                return false;
            }

            if (collapse)
            {
                this.IsExpanded = false;
            }

            this._EnsureChildren();

            return true;
        }

        /// <summary>
        /// Applies only to non-root containers that already have a child collection: it collapses
        /// and resets them to a placeholder.
        /// </summary>
        public void Recover()
        {
            if (IsRoot || !IsContainer || fChildren == null)
            {
                return;
            }

            this.IsExpanded = false;
            this._EnsureChildren();
        }

        public void Refresh(bool forced)
        {
            _Refresh(forced);
        }

        /// <summary>
        /// When busy, StopWork clears the flag and raises the change notices itself, so the early
        /// return avoids raising them twice.
        /// </summary>
        public void Sync(ICmsObject cmsObj)
        {
            fCmsObj = cmsObj;
            if (IsBusy)
            {
                StopWork();
                return;
            }

            _NotifyChanged();
        }

        /// <summary>
        /// Recurses through the whole subtree; nodes without a collection are skipped by the
        /// null-conditional.
        /// </summary>
        public void CollapseAll()
        {
            this.IsExpanded = false;
            this.Children?.ForEach(item => item.CollapseAll());
        }

        public void StopWork()
        {
            if (IsBusy)
            {
                IsBusy = false;
                _NotifyChanged();
            }
        }

        /// <summary>
        /// Starts at the parent, not this node, and returns the nearest ancestor with a matching
        /// Id, or null once the walk passes the root.
        /// </summary>
        public IObjectItem FindAncestor(CmsId cid)
        {
            IObjectItem result = Parent;

            while (result != null)
            {
                if (result.Id == cid)
                {
                    break;
                }

                result = result.Parent;
            }

            return result;
        }

        public IObjectItem FindSelfOrAncestor(CmsId cid)
        {
            // With a null Id the self check would call Equals on null, so only ancestors are
            // searched.
            if (Id == null)
            {
                return FindAncestor(cid);
            }

            return this.Id.Equals(cid) ? this : FindAncestor(cid);
        }

        public IObjectItem FindChild(CmsId cid)
        {
            return fChildren?.Find(cid);
        }

        public IObjectItem FindNextCandidate(IEnumerable<IObjectItem> items)
        {
            return fChildren.FindNextCandidate(items);
        }

        /// <summary>
        /// The collection is created on demand. The cast to dynamic picks the Insert overload at
        /// runtime from the actual type of data.
        /// </summary>
        public void AddChild(ICmsObject newObj, object data)
        {
            fChildren = fChildren ?? new ObjectItemCollection();
            fChildren.Insert(newObj, this, (dynamic)data);
        }

        public void SetChildren(IEnumerable<IObjectItem> items)
        {
            // Guarantees the collection exists (holding a placeholder) before Set fills it.
            _EnsureChildren();
            fChildren.Set(items);
        }

        public void SelectChild(CmsId cid)
        {
            if (cid == null)      return;
            // Ignored while busy, since the children are being cleared and refetched.
            if (this.IsBusy)      return;

            this._SelectChild(cid);
        }

        public void SelectChild(string chronicleId)
        {
            if (chronicleId == null) return;
            if (this.IsBusy)         return;

            this._SelectChild(chronicleId);
        }

        public void AddOrUpdateChildren(IEnumerable<ICmsObject> newObjs)
        {
            // Nodes without a child collection are left alone. The ChildrenView notice makes the
            // view rebind to the updated children.
            if (fChildren == null)
            {
                return;
            }

            fChildren.AddOrUpdate(newObjs, this);
            OnPropertyChanged("ChildrenView");
        }
        
        public void RemoveChildren(Predicate<IObjectItem> select)
        {
            fChildren.Remove(select);
            // Collapses when nothing is left, so an empty node is not shown expanded.
            if (fChildren.IsEmpty())
            {
                IsExpanded = false;
            }
        }

        public void ReplaceChildren(IEnumerable<IObjectItem> items)
        {
            fChildren.Replace(items);
            if (fChildren.IsEmpty())
            {
                IsExpanded = false;
            }
        }
        #endregion

        #region Methods Content Control
        public bool IsDescendantOf(string serverRelativeUrl)
        {
            return fCmsObj.IsDescendantOf(serverRelativeUrl);
        }

        public void Rebase(string oldRelUrl, string newRelUrl)
        {
            fCmsObj.Rebase(oldRelUrl, newRelUrl);
        }

        public bool IsSenderOf(Message m)
        {
            return Tree?.IsSenderOf(m) ?? false;
        }

        public string GetData(string key)
        {
            return fCmsObj[key];
        }

        public bool MatchByChronicleId(CmsId cid)
        {
            // False for a null cid or a null Id; otherwise the match is by lineage, not exact
            // identity.
            return cid == null ? false : this.Id?.LineageEquals(cid) == true;
        }

        /// <summary>
        /// Reaches into the parent's private collection; a root has no item parent, so nothing
        /// moves.
        /// </summary>
        public void MoveUp()
        {
            (Parent as ObjectItem)?.fChildren?.MoveUp(this);
        }

        public void MoveDown()
        {
            (Parent as ObjectItem)?.fChildren?.MoveDown(this);
        }

        public int CompareTo(ObjectItem other)
        {
            return CmsObjectComparer.Instance.Compare(fCmsObj, other.fCmsObj);
        }
        #endregion

        #region Properties - view (avoid mixing any Point or Cms object into here)
        /// <summary>
        /// Null when the node is not attached to a tree, since Images comes from the tree proxy.
        /// </summary>
        public object  PrimaryIcon   => Images?.PrimaryIcon(this);
        public object  SecondaryIcon => Images?.SecondaryIcon(this);
        public bool    IsSecondaryIconVisible => fCmsObj.IsDocument;
        public ICollectionView ContainerView  => fChildren?.ContainerView;
        public ICollectionView ChildrenView   => fChildren?.View;
        public IEnumerable<ObjectItem> Children
        {
            get { return fChildren; }
            // Null drops the collection; any other value replaces the contents of the collection
            // in place. ChildrenView is raised either way.
            set
            {
                if (value == null)
                {
                    fChildren = null;
                }
                else
                {
                    this._EnsureChildren(value);
                }

                OnPropertyChanged("ChildrenView");
            }
        }

        public bool IsBusy
        {
            get => fIsBusy;
            set
            {
                // A change refreshes the icons and ViewData, because PrimaryIcon shows the loading
                // image while busy.
                if (this.SetProperty(ref fIsBusy, value))
                {
                    this._OnBusyChanged();
                    OnPropertyChanged(nameof(IsBusy));
                }
            }
        }

        public bool IsExpanded
        {
            get => fIsExpanded;
            set
            {
                // Expanding a node that is not loaded starts a fetch. The icons refresh either
                // way, because an expanded folder uses the opened-folder image.
                if (this.SetProperty(ref fIsExpanded, value))
                {
                    this._OnExpandedChanged();
                    OnPropertyChanged(nameof(IsExpanded));
                }
            }
        }

        public bool IsSelected
        {
            get => fIsSelected;
            set
            {
                if (this.SetProperty(ref fIsSelected, value))
                {
                    OnPropertyChanged(nameof(IsSelected));
                }
            }
        }

        public bool IsSelected2
        {
            get => fIsSelected2;
            set
            {
                if (this.SetProperty(ref fIsSelected2, value))
                {
                    OnPropertyChanged(nameof(IsSelected2));
                }
            }
        }

        public object              ViewData
        {
            get
            {
                // Builds a new dictionary on every read, and returns null for placeholders and
                // purged nodes.
                return fCmsObj == null || IsDummy
                    ? null
                    : new Dictionary<string, object>
                    {
                        ["LockIcon"] = Images?.SecondaryIcon(this),
                        ["TypeIcon"] = Images?.TypeIcon(this),
                        ["Lock"]     = Lock,
                        ["Type"]     = Format
                    };
            }
        }

        public object              Data => fCmsObj;
        public string              Hint => fCmsObj.ServerRelativeUrl;
        public IEnumerable<NamedValue> Hints => fCmsObj.Hints;
        #endregion

        #region Helper methods
        private void _OnExpandedChanged()
        {
            if (this.IsExpanded && this.NotLoaded)
            {
                this._Refresh(false);
            }

            this._NotifyIconsChanged();
        }

        private void _OnBusyChanged()
        {
            this._NotifyIconsChanged();
            this.OnPropertyChanged(nameof(ViewData));
        }
        
        private void _NotifyIconsChanged()
        {
            this.OnPropertyChanged(nameof(PrimaryIcon));
            this.OnPropertyChanged(nameof(SecondaryIcon));
        }

        private void _NotifyChanged()
        {
            this._NotifyIconsChanged();
            this._NotifyDataChanged();
        }

        private void _NotifyDataChanged()
        {
            this.OnPropertyChanged(nameof(Name));
            this.OnPropertyChanged(nameof(ViewData));
            this.OnPropertyChanged(nameof(Data));
        }

        /// <summary>
        /// If busy or never loaded before
        /// </summary>
        private bool NotLoaded
        {
            get
            {
                if (IsBusy)
                {
                    return true;
                }

                // A node with no child collection counts as loaded; otherwise the collection
                // decides.
                return fChildren?.NotLoaded ?? false;
            }
        }

        private ObjectTreeProxy Tree
        {
            get
            {
                // Recurses up to the root's proxy; null when the chain is broken, for example
                // after Purge.
                return (fParent as ObjectTreeProxy) ?? (Parent as ObjectItem)?.Tree;
            }
        }

        private ObjectImages    Images => this.Tree?.Images;
        #endregion

        #region Private methods
        private void  _Initialize()
        {
            if (fCmsObj.IsContainer)                    {
                _EnsureChildren();
            }
        }

        /// <summary>
        /// Defaults to a single placeholder child. The existing collection instance is reused and
        /// only its contents are replaced.
        /// </summary>
        private void _EnsureChildren(IEnumerable<ObjectItem> items = null)
        {
            items = items ?? new[] { new ObjectItem(this) };

            fChildren = fChildren ?? new ObjectItemCollection();
            fChildren.ReplaceRange(items);
        }

        private void  _Refresh(bool forced)
        {
            // The root is never fetched.
            if (this.IsRoot)
            {
                return;
            }

            // Set first so that the loading icon shows and child selection is ignored until Sync
            // or StopWork clears it.
            IsBusy = true;

            if (this.IsContainer)
            {
                this.fChildren.Clear();
            }

            // The entry node's EntryId tag tells the fetch which top-level entry the object
            // belongs to.
            FetchArgs fetchArgs = new FetchArgs()
            {
                ObjectId = this.Id,
                EntryId  = this.Entry?["EntryId"],
                Forced   = forced,
                ServerRelativeUrl = fCmsObj.ServerRelativeUrl,
            };

            switch (this.BaseType)
            {
                case CmsType.Web        : Tree.FetchWeb(fetchArgs);             break;
                case CmsType.List       : Tree.FetchList(fetchArgs);            break;
                case CmsType.DocLibrary : Tree.FetchDocumentLibrary(fetchArgs); break;
                case CmsType.Folder     : Tree.FetchFolder(fetchArgs);          break;
                case CmsType.DocSet     : Tree.FetchDocumentSet(fetchArgs);     break;
                case CmsType.File       : Tree.FetchFile(fetchArgs);            break;
                // Other base types start no fetch.
                default :
                    break;
            }
        }

        private void  _SelectChild(CmsId cid)
        {
            _SelectChild(cid.ChronicleId);
        }

        private void  _SelectChild(string chronicleId)
        {
            // Expanding may itself start a fetch when the node is not loaded; the lookup below
            // then runs on the current children.
            if (!this.IsExpanded)
            {
                this.IsExpanded = true;
            }

            var child = fChildren?.Find(chronicleId);
            if (child != null)
            {
                // Only a found child is selected, and the tree proxy is told about the selection.
                child.IsSelected = true;
                Tree.NotifyItemSelected(child);
            }            
        }

        /// <summary>
        /// Reports the seed, which equals the number of ObjectItem instances created so far,
        /// placeholders and roots included.
        /// </summary>
        public static string Dump()
        {
            return $"ObjectItem.Seed - {fSeed}";
        }
        #endregion
    }
}
