/*
 * Shows the children of the container last selected in the parent list and tracks which of them
 * are selected. A ContainerSelectedEvent from an IParentListViewModel, or stepping in or out,
 * calls _Show, which moves the collection-change handler to the new container and rebuilds Items.
 * BrowseMode changes and child-collection changes rebuild Items the same way. Items may hold
 * proxies for containers, so actions first map an item back to its source with _Source. Selection
 * changes, from the view or from find, go through _Select, which marks the items and publishes a
 * NodeSelectedEvent.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using DalveRo.Library.Model;
using DalveRo.Library.X;
using DalveRo.SP.Common.Base;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Display.Search;
using DalveRo.SP.Event;
using DalveRo.Wpf.Library.Service;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.SP.Display.Browser.Core
{
  /// <summary>
  /// The items of the container selected in the browser's tree, filtered by the browse mode
  /// (containers only, or everything; containers wrapped in proxies so that selecting them here
  /// leaves the tree's selection alone). Commands act on the selected items or the container.
  /// </summary>
  internal sealed class ChildListViewModel : ViewModelBase, IChildListViewModel
  {
    public ChildListViewModel(IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider, IQuickFindViewModel finder)
      : base(xspProvider, prismProvider)
    {
      Finder = finder;
      // Confirming in the quick-find box searches forward, as FindNext does.
      Finder.FindAction = FindNext;
      SelectionChangedCommand = new DelegateCommand<object>(_OnSelectionChanged);
      _PubSub.Subscribe<ContainerSelectedEvent>(_OnContainerSelected);
    }

    public IQuickFindViewModel Finder { get; private set; }

    public ObservableCollection<IXNodeViewModel> Items { get; } = new ObservableCollection<IXNodeViewModel>();

    /// <summary>
    /// Write-only; setting it rebuilds Items straight away.
    /// </summary>
    public BrowseMode BrowseMode
    {
      set
      {
        fBrowseMode = value;
        _UpdateItems();
      }
    }

    public bool IsLoading { get { return fContainer != null && fContainer.IsWorkInProgress; } }

    public string LoadingMessage { get { return L10NService[NlsKey.WorkInProgress]; } }

    public IXNodeViewModel SelectedNode { get { return fSelected.FirstOrDefault(); } }

    /// <summary>
    /// Proxies are unwrapped first, so the ids are those of the source nodes, in selection order.
    /// </summary>
    public IEnumerable<IXId> SelectedIdCollection { get { return fSelected.Select(_Source).Select(n => n.Id).ToArray(); } }

    public bool SelfSelection { get; set; }

    public ICommand SelectionChangedCommand { get; private set; }

    public void RefreshSelection()
    {
      (SelectedNode == null ? fContainer : _Source(SelectedNode))?.Refresh();
    }

    public void DeleteSelection()
    {
      var node = _Source(SelectedNode);
      // The action key depends on the source node: a container is deleted with DeleteFolder,
      // anything else with Delete.
      node?.DoAction(node is IXContainerViewModel ? ActionKey.DeleteFolder : ActionKey.Delete);
    }

    public void RenameSelection()
    {
      var node = _Source(SelectedNode);
      node?.DoAction(node is IXContainerViewModel ? ActionKey.RenameFolder : ActionKey.RenameDocument);
    }

    public void CreateFolder(string folderName)
    {
      fContainer?.DoAction(ActionKey.CreateFolder, folderName);
    }

    public void StartFind()
    {
      Finder.IsVisible = true;
    }

    public void FindNext()
    {
      _Find(1);
    }

    public void FindPrev()
    {
      _Find(-1);
    }

    public void StepIntoContainer()
    {
      var container = _Source(SelectedNode) as IXContainerViewModel;
      if (container != null)
        _Show(container);
    }

    public void StepOutContainer()
    {
      var parent = fContainer?.Parent as IXContainerViewModel;
      if (parent != null)
        _Show(parent);
    }

    /// <summary>
    /// Rebuilds Items in the comparer's order; it always reports true.
    /// </summary>
    public bool Sort(string target, SortDirection direction)
    {
      var sorted = Items.OrderBy(n => n, new ChildListItemComparer(direction)).ToList();
      Items.Clear();
      sorted.ForEach(Items.Add);
      return true;
    }

    public void SelectNode(IXNode node)
    {
      if (node == null)
        return;
      // Matches on the source node's head id, so a proxy in the list is found through its wrapped
      // node; a node not in the list leaves the selection unchanged.
      var item = Items.FirstOrDefault(n => node.MatchByHeadId(_Source(n).Id));
      if (item != null)
        _Select(new[] { item });
    }

    protected override void _ShutDownCore()
    {
      // Showing null detaches the child-collection handler and empties the list before the base
      // shuts down.
      if (fContainer != null)
        _Show(null);
      base._ShutDownCore();
    }

    private void _OnContainerSelected(ContainerSelectedEvent evt)
    {
      // Only selections announced by the parent list are followed; events from other sources are
      // ignored.
      if (evt.Source is IParentListViewModel)
        _Show(evt.Container);
    }

    private void _OnSelectionChanged(object selection)
    {
      var items = selection as IEnumerable;
      // A null or non-enumerable selection clears it, and entries that are not nodes are dropped.
      _Select(items == null ? new IXNodeViewModel[0] : items.OfType<IXNodeViewModel>().ToArray());
    }

    private void _Select(IXNodeViewModel[] nodes)
    {
      foreach (var node in Items)
        node.IsSelected = nodes.Contains(node);
      fSelected = nodes;
      RaisePropertyChanged(() => SelectedNode);
      // Published even when nothing is selected, with a null node, since _Source passes null
      // through.
      _PubSub.Publish(new NodeSelectedEvent(this, _Source(SelectedNode)));
    }

    private void _Show(IXContainerViewModel container)
    {
      // Only XContainerViewModel exposes Children, so other containers are shown without live
      // updates; the handler leaves the old container before the field changes.
      if (fContainer is XContainerViewModel)
        ((XContainerViewModel)fContainer).Children.CollectionChanged -= _OnChildrenChanged;
      fContainer = container;
      fSelected = new IXNodeViewModel[0];
      if (fContainer is XContainerViewModel)
        ((XContainerViewModel)fContainer).Children.CollectionChanged += _OnChildrenChanged;
      // The container shown here is also marked expanded.
      if (fContainer != null)
        fContainer.IsExpanded = true;
      _UpdateItems();
    }

    private void _OnChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      _UpdateItems();
    }

    private void _UpdateItems()
    {
      Items.Clear();
      if (fContainer != null)
        _AddItems();
      // IsLoading depends on the container, so it is announced again on every rebuild.
      RaisePropertyChanged(() => IsLoading);
    }

    private void _AddItems()
    {
      {
        // containersOnly needs the mode to be exactly ContainerOnly, while Proxy is tested as a
        // flag that can combine with others.
        var containersOnly = fBrowseMode == BrowseMode.ContainerOnly;
        var useProxy = (fBrowseMode & BrowseMode.Proxy) != 0;
        foreach (var node in fContainer.Nodes)
        {
          var isContainer = node is IXContainerViewModel;
          if (containersOnly && !isContainer)
            continue;
          Items.Add(isContainer && useProxy ? new XContainerViewModelProxy(node) : node);
        }
      }
    }

    private void _Find(int step)
    {
      var text = Finder.SearchText;
      if (string.IsNullOrEmpty(text) || Items.Count == 0)
        return;
      // Example with 5 items and none selected: forward starts at -1, so the first check is index
      // 0; backward starts at 0, so the first check is index 4. With item 3 selected and step 1,
      // the loop checks 4, 0, 1, 2, then 3 itself.
      var start = SelectedNode == null ? (step > 0 ? -1 : 0) : Items.IndexOf(SelectedNode);
      for (var i = 1; i <= Items.Count; i++)
      {
        // Adding Count before the second modulo brings negative positions back into range: (0 - 1)
        // % 5 is -1, and (-1 + 5) % 5 is 4.
        var item = Items[((start + step * i) % Items.Count + Items.Count) % Items.Count];
        // A case-insensitive substring match; items without a name are skipped.
        if (item.Name != null && item.Name.IndexOf(text, System.StringComparison.OrdinalIgnoreCase) >= 0)
        {
          _Select(new[] { item });
          return;
        }
      }
    }

    private static IXNodeViewModel _Source(IXNodeViewModel node)
    {
      var proxy = node as XContainerViewModelProxy;
      return proxy != null ? proxy.Source : node;
    }

    private BrowseMode fBrowseMode;
    private IXContainerViewModel fContainer;
    private IXNodeViewModel[] fSelected = new IXNodeViewModel[0];
  }
}
