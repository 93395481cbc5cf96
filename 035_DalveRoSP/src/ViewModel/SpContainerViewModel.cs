/*
 * Container view model for nodes in the site tree. It offers and dispatches actions, loads and
 * refreshes its children, and handles selection through the ISiteService found on itself or the
 * nearest ancestor implementing ISiteServiceProvider. Most operations pass the node's id path from
 * CreateIdPath to that service, together with Root where loading, refreshing or pasting need it.
 * Whether the node is a list or a folder is decided by asking the service for the list id of its
 * path. Containers whose primary icon key is Folder sort ahead of the others.
 */
namespace DalveRo.SP.ViewModel {
  using System.Linq;

  using DalveRo.Library.Extension;
  using DalveRo.Library.Model;
  using DalveRo.Library.Work;
  using DalveRo.Library.X;
  using DalveRo.SP.Common.Service;
  using DalveRo.Wpf.Library.Packet;
  using DalveRo.Wpf.Library.ViewModel;

  using BitmapImage = System.Windows.Media.Imaging.BitmapImage;

  internal class SpContainerViewModel : XContainerViewModel {

    public SpContainerViewModel(IUnitOfWork work, IXViewData viewData) : base(work, viewData) {
    }

    /// <summary>
    /// Each read calls QueryListId on the site service, so any list id for this path counts as able
    /// to hold a folder.
    /// </summary>
    public bool CanContainFolder {
      get {
        return _IsSelfListOrFolder;
      }
    }

    /// <summary>
    /// An expanded node shows the icon under "SecondaryIconKey" and a collapsed one the icon under
    /// "PrimaryIconKey". Work in progress overrides both.
    /// </summary>
    protected override BitmapImage _PrimaryIconCore() {
      if (!IsWorkInProgress) {
        var iconKey = IsExpanded ? ViewData.GetValue<ImageKey>("SecondaryIconKey") : ViewData.GetValue<ImageKey>("PrimaryIconKey");
        return _ImageService[iconKey];
      }
      return _ImageService[ImageKey.WorkInProgress];
    }

    protected override ActionKeySet _CandidateActionsCore() {
      var candidates = base._CandidateActionsCore();
      if (IsWorkInProgress) {
        candidates.Add(10);
      }
      else {
        // Action 13 is offered only when a site service provider exists above this node. The
        // branches below that call the site service repeat that check.
        if (_SiteService != null) {
          candidates.Add(13);
        }
        candidates.Add(100);
        candidates.Add(30);
        candidates.Add(31);
        candidates.Add(32);
        candidates.Add(34);
        candidates.Add(35);
        candidates.Add(36);
        candidates.Add(37);
        candidates.Add(39);
        if (IsExpanded && Containers.Any()) {
          candidates.Add(40);
        }
        // Action 1100 is offered only for nodes whose path has no list id.
        if (_SiteService != null && !CanContainFolder) {
          candidates.Add(1100);
        }
        // List-or-folder actions follow. Actions 108 to 111 are each gated by the matching service
        // check, and the two move checks take this node's Id.Path.
        if (_SiteService != null && _IsSelfListOrFolder) {
          candidates.Add(70);
          candidates.Add(71);
          candidates.Add(73);
          candidates.Add(1063);
          candidates.Add(1064);
          if (_SiteService.CanCopyHere) {
            candidates.Add(108);
          }
          if (_SiteService.CanCopyHereAs) {
            candidates.Add(109);
          }
          if (_SiteService.CanMoveHere(Id.Path)) {
            candidates.Add(110);
          }
          if (_SiteService.CanMoveHereAs(Id.Path)) {
            candidates.Add(111);
          }
        }
        // Actions 1022 and 1023 apply only to folders, which excludes the list node itself.
        if (_SiteService != null && _IsSelfFolder) {
          candidates.Add(1022);
          candidates.Add(1023);
        }
      }
      return candidates;
    }

    /// <summary>
    /// After the base declines, any key that ActionKey.IsCopyMoveAction accepts becomes a paste
    /// with that key, before the named cases are tried.
    /// </summary>
    protected override bool _DoActionCore(int actionKey) {
      if (base._DoActionCore(actionKey)) {
        return true;
      }
      if (ActionKey.IsCopyMoveAction(actionKey)) {
        _Paste(actionKey);
        return true;
      }
      switch (actionKey) {
        case 32:
          _BackToListContainer();
          return true;
        case 100:
          _CopyLocation();
          return true;
        case 1022:
          _RenameFolder();
          return true;
        case 1023:
          _DeleteFolder();
          return true;
        case 70:
          _CreateSearch();
          return true;
        case 71:
          _ShowSearchPlans();
          return true;
        case 1063:
          _Import();
          return true;
        case 1064:
          _ExportFolder();
          return true;
      }
      return false;
    }

    /// <summary>
    /// With a string argument, 1020 and 1021 take it as the folder name, and 74 passes it on to
    /// _RequestSearchPlan.
    /// </summary>
    protected override bool _DoActionCore(int actionKey, string arg) {
      if (base._DoActionCore(actionKey, arg)) {
        return true;
      }
      switch (actionKey) {
        case 1020:
          _CreateFolder(arg);
          return true;
        case 1021:
          _CreateSubFolder(arg);
          return true;
        case 74:
          _RequestSearchPlan(arg);
          return true;
      }
      return false;
    }

    /// <summary>
    /// For an object argument only key 74 is handled, and its argument goes to _RequestSearchPlan.
    /// </summary>
    protected override bool _DoActionCore(int actionKey, object arg) {
      switch (actionKey) {
        case 74:
          _RequestSearchPlan(arg);
          return true;
      }
      return false;
    }

    protected override void _LoadChildrenCore() {
      base._LoadChildrenCore();
      var workPackage = _StartWorkCore();
      if (workPackage != null) {
        _SiteService.LoadContainer(CreateIdPath(), workPackage, Root);
      }
    }

    protected override ProcessMode _SelectCore() {
      var selectionPacket = _SiteService.NotifyContainerSelectionChanging(this);
      var processMode = _SelectSelf(selectionPacket);
      if (processMode == ProcessMode.Sufficient) {
        _SiteService.NotifyContainerSelectionChanged(this);
      }
      return processMode;
    }

    /// <summary>
    /// Children are reset only when a work package was started, and then the service refreshes the
    /// container in Root.
    /// </summary>
    protected override void _RefreshCore() {
      var workPackage = _StartWorkCore();
      if (workPackage != null) {
        base._ResetChildren();
        _SiteService.RefreshContainer(CreateIdPath(), workPackage, Root);
      }
    }

    /// <summary>
    /// A Folder node sorts before a node with a different icon key: Folder against a non-Folder key
    /// returns -1, and the reverse returns 1. Equal keys, or two differing non-Folder keys, fall
    /// back to the base comparison.
    /// </summary>
    protected override int _CompareCore(IXNodeViewModel other) {
      var display = ViewData.GetValue<ImageKey>("PrimaryIconKey");
      var otherDisplay = other.ViewData.GetValue<ImageKey>("PrimaryIconKey");
      if (display != otherDisplay) {
        if (display == ImageKey.Folder) {
          return -1;
        }
        if (otherDisplay == ImageKey.Folder) {
          return 1;
        }
      }
      return base._CompareCore(other);
    }

    /// <summary>
    /// Selects the node for the list id the service returns for this path.
    /// </summary>
    private void _BackToListContainer() {
      var listId = _SiteService.QueryListId(CreateIdPath());
      _FindAndSelectNode(listId);
    }

    private void _CopyLocation() {
      // The service receives a one-element array holding only this node.
      _SiteService.CopyLocation(new SpContainerViewModel[] { this });
    }

    private void _CreateFolder(string folderName) {
      _SiteService.CreateFolder(this, folderName);
    }

    private void _CreateSubFolder(string folderName) {
      _SiteService.CreateSubFolder(this, folderName);
    }

    /// <summary>
    /// Parent is cast directly, so renaming expects this node to sit under an IXContainerViewModel,
    /// and the cast throws otherwise.
    /// </summary>
    private void _RenameFolder() {
      _SiteService.RenameNode(this, (IXContainerViewModel)Parent);
    }

    private void _DeleteFolder() {
      _SiteService.DeleteFolder(CreateIdPath());
    }

    private void _CreateSearch() {
      _SiteService.CreateSearch(CreateIdPath());
    }

    private void _ShowSearchPlans() {
      _SiteService.ShowSearchPlans(CreateIdPath());
    }

    private void _Import() {
      _SiteService.ImportIntoContainer(CreateIdPath());
    }

    private void _ExportFolder() {
      _SiteService.ExportFromContainer(CreateIdPath());
    }

    /// <summary>
    /// The argument is bound at run time and must expose PlanId and HostId members.
    /// </summary>
    private void _RequestSearchPlan(dynamic arg) {
      _SiteService.RequestSearchPlan(arg.PlanId, arg.HostId, CreateIdPath());
    }

    private void _Paste(int actionKey) {
      _SiteService.PasteIntoContainer(this, actionKey, Root, null);
    }

    private bool _IsSelfListOrFolder {
      get {
        var listId = _SiteService.QueryListId(CreateIdPath());
        return listId != null;
      }
    }

    /// <summary>
    /// True when a list id exists but MatchByHeadId does not match it against this node's Id, so
    /// the node that heads the list is not counted as a folder.
    /// </summary>
    private bool _IsSelfFolder {
      get {
        var listId = _SiteService.QueryListId(CreateIdPath());
        return listId != null && !listId.MatchByHeadId(Id);
      }
    }

    private IImageService _ImageService {
      get {
        return _FindSelfOrAncestorByType<IXspServiceProvider>().Images;
      }
    }

    /// <summary>
    /// Returns null when no ancestor provides a site service. _CandidateActionsCore checks for that
    /// before using the service.
    /// </summary>
    private ISiteService _SiteService {
      get {
        var siteServiceProvider = _FindSelfOrAncestorByType<ISiteServiceProvider>();
        return siteServiceProvider == null ? null : siteServiceProvider.SiteService;
      }
    }

  }

}
