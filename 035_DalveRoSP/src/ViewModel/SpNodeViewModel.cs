/*
 * Leaf view model for one item in the site tree, with a primary icon from its view data and a
 * secondary icon and hint that show the item's state. Its image, display and site services come
 * from itself or the nearest ancestor implementing IXspServiceProvider or ISiteServiceProvider,
 * looked up on every use. Refresh asks the site service to refresh this node's id path within
 * Root.
 */
namespace DalveRo.SP.ViewModel {

  using DalveRo.Library.Extension;
  using DalveRo.Library.Work;
  using DalveRo.Library.X;
  using DalveRo.SP.Common.Service;
  using DalveRo.Wpf.Library.ViewModel;

  using BitmapImage = System.Windows.Media.Imaging.BitmapImage;

  internal sealed class SpNodeViewModel : XNodeViewModel {

    public SpNodeViewModel(IUnitOfWork work, IXViewData viewData) : base(work, viewData) {
    }

    protected override BitmapImage _PrimaryIconCore() {
      return _ImageService[ViewData.GetValue<ImageKey>("PrimaryIconKey")];
    }

    /// <summary>
    /// While work is in progress the WorkInProgress image replaces the state icon.
    /// </summary>
    protected override BitmapImage _SecondaryIconCore() {
      if (!IsWorkInProgress) {
        return _ImageService[_SecondaryIconKey];
      }
      return _ImageService[ImageKey.WorkInProgress];
    }

    /// <summary>
    /// The Default key yields an empty hint. Any other key's name is looked up as display text. For
    /// CheckedOut that text serves as a format filled with the checkout user, or with the
    /// NlsKey.Unknown text when the user is null.
    /// </summary>
    protected override string _SecondaryIconHintCore() {
      var _secondaryIconKey = _SecondaryIconKey;
      if (_secondaryIconKey == ImageKey.Default) {
        return string.Empty;
      }
      var nlsFormat = this._L10NService[_secondaryIconKey.ToString()];
      if (_secondaryIconKey == ImageKey.CheckedOut) {
        nlsFormat = string.Format(nlsFormat, _CheckoutUser ?? _L10NService[NlsKey.Unknown]);
      }
      if (_secondaryIconKey == ImageKey.CheckedOut) {
        return string.Format(nlsFormat, _CheckoutUser ?? _L10NService[NlsKey.Unknown]);
      }
      return nlsFormat;
    }

    /// <summary>
    /// Action 1040 is added only when a site service is found. During work only action 10 is added.
    /// </summary>
    protected override ActionKeySet _CandidateActionsCore() {
      var candidates = base._CandidateActionsCore();
      if (IsWorkInProgress) {
        candidates.Add(10);
      }
      else {
        if (_SiteService != null) {
          candidates.Add(1040);
        }
        candidates.Add(100);
        candidates.Add(31);
        candidates.Add(32);
        candidates.Add(34);
        candidates.Add(36);
        candidates.Add(37);
        candidates.Add(39);
        candidates.Add(106);
      }
      return candidates;
    }

    /// <summary>
    /// Keys 32 and 1006 are handled only after the base declines, and any other key returns false.
    /// </summary>
    protected override bool _DoActionCore(int actionKey) {
      if (base._DoActionCore(actionKey)) {
        return true;
      }
      switch (actionKey) {
        case 32:
          _BackToListContainer();
          return true;
        case 1006:
          _RenameDocument();
          return true;
      }
      return false;
    }

    /// <summary>
    /// The service is read once into a local so the null check and the call use the same lookup.
    /// The refresh is skipped when either the work package or the service is missing.
    /// </summary>
    protected override void _RefreshCore() {
      var workPackage = this._StartWorkCore();
      var siteService = _SiteService;
      if (workPackage != null && siteService != null) {
        siteService.RefreshNode(CreateIdPath(), workPackage, Root);
      }
    }

    private void _BackToListContainer() {
      var listId = _SiteService.QueryListId(CreateIdPath());
      _FindAndSelectNode(listId);
    }

    private void _RenameDocument() {
      _SiteService.RenameNode(this, (IXContainerViewModel)Parent);
    }

    private ImageKey _SecondaryIconKey {
      get {
        return ViewData.GetValue<ImageKey>("SecondaryIconKey");
      }
    }

    /// <summary>
    /// GetStringByIndex may give null, which the hint replaces with the Unknown text.
    /// </summary>
    private string _CheckoutUser {
      get {
        return ViewData.GetStringByIndex("CheckoutUser");
      }
    }

    private IImageService _ImageService {
      get {
        return _FindSelfOrAncestorByType<IXspServiceProvider>().Images;
      }
    }

    private IL10NService _L10NService {
      get {
        return _FindSelfOrAncestorByType<IXspServiceProvider>().Display;
      }
    }

    private ISiteService _SiteService {
      get {
        var siteServiceProvider = _FindSelfOrAncestorByType<ISiteServiceProvider>();
        return siteServiceProvider == null ? null : siteServiceProvider.SiteService;
      }
    }

  }

}
