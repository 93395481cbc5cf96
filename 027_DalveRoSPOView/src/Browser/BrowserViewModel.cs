/*
 * Wraps a tree view model and a list view model behind one browser interface, routes bus messages
 * to them and answers selection queries from both. Configure stores a state key and restores the
 * tree's state from a static dictionary that all instances share. Purge writes the tree's current
 * state back under that key, then purges and drops the bus, tree and list. The bus subscriptions
 * send ContextChanged to the list and ZoomIn to the tree, but only for messages where the tree's
 * or the list's IsSenderOf returns true. Selection queries prefer the list's selection and fall
 * back to the tree's.
 */
using System.Linq;
using System.Collections.Generic;
using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.View.Docbase;

namespace DalveRo.SPO.View.Browser
{
  internal sealed class BrowserViewModel : IBrowserViewModel, IPurgeable
  {
    public BrowserViewModel( IPubSub pubsub, ObjectTreeViewModel treeview, ObjectListViewModel listview )
    {
      fPubSub = pubsub;
      fTreeView = treeview;
      fListView = listview;
      this._Initialize();
      this._Subscribe();
    }

    public void Purge()
    {
      // State is saved first because the fields it reads are nulled below. After Purge, any member
      // that dereferences fTreeView or fListView throws NullReferenceException.
      this._SaveState();
      this.fPubSub?.Purge();
      this.fTreeView?.Purge();
      this.fListView?.Purge();
      this.fPubSub = null;
      this.fTreeView = null;
      this.fListView = null;
    }

    public object TreeView => this.fTreeView;

    public object ListView => this.fListView;

    public bool IsSenderOf( Message m )
    {
      return this.fTreeView.IsSenderOf( m ) || this.fListView.IsSenderOf( m );
    }

    public void Dispatch( Message m )
    {
      this.fTreeView.Dispatch( m );
    }

    public void Configure( ObjectViewSetting setting, string stateKey )
    {
      // The key indexes a Dictionary, which rejects null keys, so null becomes empty. The key is
      // stored before _FindState runs, because _FindState reads it.
      stateKey = stateKey ?? string.Empty;
      this.fStateKey = stateKey;
      this.fTreeView.Configure( setting );
      this.fTreeView.State = this._FindState();
      this.fListView.Configure( setting );
      this.IsTreeOnly = setting.TreeOnly;
    }

    public bool IsTreeOnly { get; private set; }

    public CmsId SelectedDocument
    {
      get { return ( this.SelectedItem?.IsDocument ?? false ) ? this.SelectedItem.Id : null; }
    }

    public CmsId SelectedContainer
    {
      get { return this.SelectedContainers.FirstOrDefault(); }
    }

    public CmsId SelectedFolder
    {
      get
      {
        // Outside tree-only mode, the list's item is used only if it is a container. For example,
        // with a document selected in the list and folder F selected in the tree, the result is F.
        var item = IsTreeOnly ? this.fTreeView.SelectedItem : this.fListView.SelectedItem;
        if ( !IsTreeOnly && ! (item?.IsContainer?? false ) )
        {
          item = this.fTreeView.SelectedItem;
        }
        if ( item == null )
        {
          return null;
        }
        if ( item.BaseType == CmsType.Folder || item.BaseType == CmsType.Microsite )
        {
          return item.Id;
        }
        return null;
      }
    }

    public IEnumerable<CmsId> SelectedDocuments
    {
      get { return this.fListView.SelectedItems.Cast<IObjectItem>().Where( item => item.IsDocument ).Select( item => item.Id ).ToArray(); }
    }

    public IEnumerable<CmsId> SelectedContainers
    {
      get { return this._SelectedContainerItems().Select( item => item.Id ).ToList(); }
    }

    public IEnumerable<CmsId> SelectedFolders
    {
      // The selection that SelectedContainers takes, keeping only folders and microsites.
      get { return this._SelectedContainerItems().Where( item => item.BaseType == CmsType.Folder || item.BaseType == CmsType.Microsite ).Select( item => item.Id ).ToArray(); }
    }

    private List<IObjectItem> _SelectedContainerItems()
    {
      // Tree-only mode ignores the list. Otherwise the list's selected containers are taken, and
      // the tree's selection is added only when the list gives none. Each call returns a new list.
      var items = IsTreeOnly ? new List<IObjectItem>() : this.fListView.SelectedItems.Cast<IObjectItem>().Where( item => item.IsContainer ).ToList();
      if ( items.IsEmpty() && ( this.fTreeView.SelectedItem?.IsContainer ?? false ) )
      {
        items.Add( this.fTreeView.SelectedItem );
      }
      return items;
    }

    public IEnumerable<CmsId> TreeViewSelectedContainers
    {
      get
      {
        var sel = this.fTreeView.SelectedItem;
        if ( sel != null && ( sel.IsFolder || sel.IsContainer ) )
        {
          return new[] { sel.Id };
        }
        return Enumerable.Empty<CmsId>();
      }
    }

    public IEnumerable<CmsId> TreeViewSelectedFolders
    {
      get
      {
        var sel = this.fTreeView.SelectedItem;
        if ( sel != null && ( sel.IsFolder || sel.BaseType == CmsType.Microsite ) )
        {
          return new[] { sel.Id };
        }
        return Enumerable.Empty<CmsId>();
      }
    }

    private void _Subscribe()
    {
      this.fPubSub
        .Subscribe<Docbase.Messages.ContextChanged>( this._DispatchList )
        .Subscribe<Docbase.Messages.ZoomIn>( this._DispatchTree );
    }

    private void _DispatchTree( object e )
    {
      var m = e as Message;
      if ( m != null && this.IsSenderOf( m ) )
      {
        // The dynamic cast makes the Dispatch overload be chosen at run time from the message's
        // actual type.
        this.fTreeView.Dispatch( ( dynamic ) e );
      }
    }

    private void _DispatchList( object e )
    {
      var m = e as Message;
      if ( m != null && this.IsSenderOf( m ) )
      {
        this.fListView.Dispatch( ( dynamic ) e );
      }
    }

    private void _Initialize()
    {
    }

    public void ApplyState()
    {
      this.fTreeView.ApplyState();
    }

    private ObjectTreeState _FindState()
    {
      // If the key is missing, st stays null and the tree gets no saved state.
      States.TryGetValue( this.fStateKey, out ObjectTreeState st );
      return st;
    }

    private void _SaveState()
    {
      if ( this.fTreeView != null )
      {
        var st = this.fTreeView.State;
        // A null state is skipped so that it doesn't overwrite a state saved earlier under the
        // same key.
        if ( st != null )
        {
          States[ this.fStateKey ] = st;
        }
      }
    }

    /// <summary>
    /// The list's selection wins, and the tree's selection is used only when the list has none.
    /// </summary>
    private IObjectItem SelectedItem => this.fListView.SelectedItem ?? this.fTreeView.SelectedItem;

    private string fStateKey;

    private IPubSub fPubSub;

    private Docbase.ObjectTreeViewModel fTreeView;

    private Docbase.ObjectListViewModel fListView;

    /// <summary>
    /// Because the dictionary is static, a state saved by a purged browser is found by the next
    /// browser configured with the same key.
    /// </summary>
    static readonly Dictionary<string, ObjectTreeState> States = new Dictionary<string, ObjectTreeState>();
  }
}
