/*
 * Tree-node view models for a search history: a root node that holds search result nodes and acts
 * as a service provider for them, and the result nodes themselves. The root is built with its
 * result children already attached. It forwards its logger, image, display and help members to the
 * injected IXspServiceProvider, and its SearchService to the injected ISearchServiceProvider. Each
 * SearchResultNodeViewModel finds those providers by walking up to itself or an ancestor of the
 * matching type, so it must sit under such a node before its icon, actions, loading or selection
 * are used. Loading, refreshing, unloading and deleting a result go to the search service with the
 * result's id.
 */
namespace DalveRo.SP.ViewModel {

  using System.Collections.Generic;
  using System.Linq;

  using DalveRo.Library.Extension;
  using DalveRo.Library.Log;
  using DalveRo.Library.Model;
  using DalveRo.Library.Work;
  using DalveRo.Library.X;
  using DalveRo.SP.Common.Service;
  using DalveRo.Wpf.Library.Packet;
  using DalveRo.Wpf.Library.ViewModel;

  using BitmapImage = System.Windows.Media.Imaging.BitmapImage;

  internal sealed class SearchHistoryNodeViewModel : XContainerViewModel, IXspServiceProvider, ISearchServiceProvider {

    /// <summary>
    /// The provider fields are assigned before _Initialize attaches the result children, so the
    /// forwarding properties already work once any child is in place.
    /// </summary>
    public SearchHistoryNodeViewModel(
      IUnitOfWork work, IXViewData viewData, IEnumerable<IXNodeViewModel> resultViewModels,
      IXspServiceProvider xspProvider, ISearchServiceProvider searchServiceProvider
    ) :
      base(work, viewData) {
      fXspProvider = xspProvider;
      fSearchServiceProvider = searchServiceProvider;
      _Initialize(resultViewModels);
    }

    /// <summary>
    /// Logger, Images, Display and Help read through to the injected provider on every access.
    /// Descendants that find this node with _FindSelfOrAncestorByType therefore get that provider's
    /// services.
    /// </summary>
    public IXLogger Logger {
      get {
        return fXspProvider.Logger;
      }
    }

    public IImageService Images {
      get {
        return fXspProvider.Images;
      }
    }

    public IL10NService Display {
      get {
        return fXspProvider.Display;
      }
    }

    public IHelpService Help {
      get {
        return fXspProvider.Help;
      }
    }

    public ISearchService SearchService {
      get {
        return fSearchServiceProvider.SearchService;
      }
    }

    protected override BitmapImage _PrimaryIconCore() {
      var iconKey = ViewData.GetValue<ImageKey>("PrimaryIconKey");
      return Images[iconKey];
    }

    /// <summary>
    /// Actions 35 and 40 are added only while this node is expanded and has at least one container
    /// child, and 77 only when it has children, all on top of the base set.
    /// </summary>
    protected override ActionKeySet _CandidateActionsCore() {
      var candidates = base._CandidateActionsCore();
      if (IsExpanded && Containers.Any()) {
        candidates.Add(35);
        candidates.Add(40);
      }
      if (HasChildren) {
        candidates.Add(77);
      }
      return candidates;
    }

    protected override void _LoadChildrenCore() {
      base._LoadChildrenCore();
      _UpdateDisplayForChildren();
    }

    /// <summary>
    /// Key 39 is matched before the base class sees it, so CollapseAllRoots runs for it regardless
    /// of base handling. Keys 77, 78 and 89 are tried only after the base declines, and any other
    /// key returns false to report it was not handled.
    /// </summary>
    protected override bool _DoActionCore(int actionKey) {
      switch (actionKey) {
        case 39:
          SearchService.CollapseAllRoots(this);
          return true;
      }
      if (base._DoActionCore(actionKey)) {
        return true;
      }
      switch (actionKey) {
        case 77:
          SearchService.UnloadAllSearchResults();
          return true;
        case 78:
          SearchService.DeleteAllSearchResults();
          return true;
        case 89:
          SearchService.ManageSearchPlans(this);
          return true;
      }
      return false;
    }

    /// <summary>
    /// Selection asks the search service for a packet, lets the base step select with it, and sends
    /// the changed notification only when that step returns Sufficient.
    /// </summary>
    protected override ProcessMode _SelectCore() {
      var selectionPacket = SearchService.NotifyContainerSelectionChanging(this);
      var processMode = _SelectSelf(selectionPacket);
      if (processMode == ProcessMode.Sufficient) {
        SearchService.NotifyContainerSelectionChanged(this);
      }
      return processMode;
    }

    protected override bool _SelectDescendantCore(IXIdPath xIdPath, IXNodeViewModelLoadService loadService) {
      return _SelectDescendant(xIdPath, loadService);
    }

    /// <summary>
    /// The DummyXNodeViewModel.Instance child is removed first, then each given result is added
    /// through base.AddChildInOrder.
    /// </summary>
    private void _Initialize(IEnumerable<IXNodeViewModel> resultViewModels) {
      RemoveChild(DummyXNodeViewModel.Instance);
      resultViewModels.ForEach(base.AddChildInOrder);
    }

    /// <summary>
    /// The cast yields null for a path that is not found or that leads to a non-container, and the
    /// method then returns false without using the load service. A collapsed result is first
    /// updated with a packet built for its id and then selected. An expanded one is selected as it
    /// is.
    /// </summary>
    private bool _SelectDescendant(IXIdPath xIdPath, IXNodeViewModelLoadService loadService) {
      var searchResultViewModel = FindByIdPath(xIdPath) as IXContainerViewModel;
      if (searchResultViewModel != null) {
        if (!searchResultViewModel.IsExpanded) {
          var updatePacket = loadService.CreateSearchResultViewModelUpdateInfo(searchResultViewModel.Id);
          searchResultViewModel.Update(updatePacket);
        }
        searchResultViewModel.IsSelected = true;
      }
      return searchResultViewModel != null;
    }

    private readonly IXspServiceProvider fXspProvider;
    private readonly ISearchServiceProvider fSearchServiceProvider;

  }

  internal sealed partial class SearchResultNodeViewModel : XContainerViewModel {

    public SearchResultNodeViewModel(IUnitOfWork work, IXViewData viewData) : base(work, viewData) {
    }

    /// <summary>
    /// When ShouldLoad is true the base name is shown unchanged. Otherwise the child count is
    /// appended, so a base name "Query" with 12 children gives "Query - 12".
    /// </summary>
    protected override string _NameCore() {
      var baseName = base._NameCore();
      return ShouldLoad ? baseName : string.Join(" - ", baseName, Children.Count());
    }

    protected override string _HintCore() {
      return ViewData.GetString("Description");
    }

    /// <summary>
    /// While work is in progress the WorkInProgress image replaces the key stored under
    /// "PrimaryIconKey".
    /// </summary>
    protected override BitmapImage _PrimaryIconCore() {
      var defaultIconKey = IsWorkInProgress ? ImageKey.WorkInProgress : ViewData.GetValue<ImageKey>("PrimaryIconKey");
      return _ImageService[defaultIconKey];
    }

    /// <summary>
    /// During work only action 10 is added; otherwise the fixed set is added, with 40 gated on
    /// being expanded with container children and 75 on having children.
    /// </summary>
    protected override ActionKeySet _CandidateActionsCore() {
      var candidates = base._CandidateActionsCore();
      if (IsWorkInProgress) {
        candidates.Add(10);
      }
      else {
        candidates.Add(13);
        candidates.Add(30);
        candidates.Add(31);
        candidates.Add(35);
        candidates.Add(36);
        candidates.Add(39);
        if (IsExpanded && Containers.Any()) {
          candidates.Add(40);
        }
        if (HasChildren) {
          candidates.Add(75);
        }
      }
      return candidates;
    }

    /// <summary>
    /// Unloading (75) raises a Name change because the name depends on ShouldLoad and the child
    /// count. Deleting (76) sends no display update here.
    /// </summary>
    protected override bool _DoActionCore(int actionKey) {
      if (base._DoActionCore(actionKey)) {
        return true;
      }
      switch (actionKey) {
        case 75:
          _SearchService.UnloadSearchResult(_SearchResultId);
          _UpdateDisplay();
          return true;
        case 76:
          _SearchService.DeleteSearchResult(_SearchResultId);
          return true;
      }
      return false;
    }

    /// <summary>
    /// _StartWorkCore can return null, and then no load request reaches the search service.
    /// </summary>
    protected override void _LoadChildrenCore() {
      base._LoadChildrenCore();
      var workPackage = _StartWorkCore();
      if (workPackage != null) {
        _SearchService.LoadSearchResult(_SearchResultId, workPackage);
      }
    }

    protected override ProcessMode _SelectCore() {
      var selectionPacket = _SearchService.NotifyContainerSelectionChanging(this);
      var processMode = _SelectSelf(selectionPacket);
      if (processMode == ProcessMode.Sufficient) {
        _SearchService.NotifyContainerSelectionChanged(this, _SearchResultId);
      }
      return processMode;
    }

    /// <summary>
    /// Children are reset only once a work package was obtained, so a refresh that cannot start
    /// leaves the current children in place.
    /// </summary>
    protected override void _RefreshCore() {
      var workPackage = _StartWorkCore();
      if (workPackage != null) {
        base._ResetChildren();
        _SearchService.RefreshSearchResult(_SearchResultId, workPackage);
      }
    }

    /// <summary>
    /// Two result nodes are ordered by _SearchResultId. Equal ids and nodes of other types fall
    /// back to the base comparison.
    /// </summary>
    protected override int _CompareCore(IXNodeViewModel other) {
      SearchResultNodeViewModel o;
      if ((o = other as SearchResultNodeViewModel) != null) {
        var result = _SearchResultId.CompareTo(o._SearchResultId);
        if (result != 0) {
          return result;
        }
      }
      return base._CompareCore(other);
    }

    /// <summary>
    /// Raising Name after a children update keeps the appended child count in step with Children.
    /// </summary>
    protected override void _FinishChildrenUpdateCore() {
      _UpdateDisplay();
    }

    private void _UpdateDisplay() {
      RaisePropertyChanged(() => Name);
    }

    /// <summary>
    /// Both lookups walk the tree on each read and use the found provider without a null check.
    /// </summary>
    private IImageService _ImageService {
      get {
        return _FindSelfOrAncestorByType<IXspServiceProvider>().Images;
      }
    }

    private ISearchService _SearchService {
      get {
        return _FindSelfOrAncestorByType<ISearchServiceProvider>().SearchService;
      }
    }

  }

}
