/*
 * Runs the cache page of the control panel. It holds three cache view models (edit, view and meta)
 * and makes one of them active according to CacheViewMode. Toolbar commands either go to that
 * active model or leave as pub/sub events. Changing the mode, cache command events and display
 * update events all end in _UpdateDisplay, which re-raises every property, resets the dialog title
 * and re-checks command states. Most commands are enabled only while ViewManager shows no inline
 * view, so page switching is blocked during such a flow.
 */
using System;
using System.Linq;
using System.Windows.Input;
using DalveRo.SP.Data;
using DalveRo.SP.Module.ControlPanel.Base;
using DalveRo.SP.Module.ControlPanel.Cache.EditCache;
using DalveRo.SP.Module.ControlPanel.Cache.Event;
using DalveRo.SP.Module.ControlPanel.Cache.InlineView;
using DalveRo.SP.Module.ControlPanel.Cache.MetaCache;
using DalveRo.SP.Module.ControlPanel.Cache.ViewCache;
using DalveRo.SP.Module.ControlPanel.Event;
using DalveRo.SP.Module.ControlPanel.Common;
using DalveRo.SP.Common.Service;
using DalveRo.Wpf.Library.Command;
using DalveRo.Wpf.Library.Service;
using DalveRo.Library.Extension;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Common.Event;
using DalveRo.Library.Model;
using DalveRo.SP.Event;

namespace DalveRo.SP.Module.ControlPanel.Cache.Core
{
  /// <summary>
  /// Serves as the IConfigCacheViewModel; the cache models, data provider and cache provider are
  /// injected and fixed for its lifetime.
  /// </summary>
  internal sealed class ConfigCacheViewModel : ConfigViewModel, IConfigCacheViewModel
  {
    private readonly IEditCacheViewModel fEditCache;
    private readonly IViewCacheViewModel fViewCache;
    private readonly IMetaCacheViewModel fMetaCache;
    private readonly ISpDataProvider fDataProvider;
    private readonly ISpCacheProvider fCacheProvider;

    /// <summary>
    /// Decides both which model fActiveViewModel holds and which title key _FindDialogTitleKey
    /// returns.
    /// </summary>
    private CacheViewMode fCacheViewMode;
    /// <summary>
    /// Held as object and read through _CacheViewModel; it stays null until _SwitchCacheViewModel
    /// assigns it.
    /// </summary>
    private object fActiveViewModel;
    private bool fSearchActivated;
    private string fSearchText;

    public ConfigCacheViewModel(IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider, IInlineViewManager viewManager, IEditCacheViewModel editCache, IViewCacheViewModel viewCache, IMetaCacheViewModel metaCache, ISpDataProvider dataProvider, ISpCacheProvider cacheProvider)
    : base(xspProvider, prismProvider)
    {
      ViewManager = viewManager;
      fEditCache = editCache;
      fViewCache = viewCache;
      fMetaCache = metaCache;
      fDataProvider = dataProvider;
      fCacheProvider = cacheProvider;
      _InitializeViewModel();
      _InitializeCommands();
      _SubscribeEvents();
    }
    public IInlineViewManager ViewManager { get; private set; }
    public CacheViewMode CacheViewMode
    {
      get { return fCacheViewMode; }
      // The active model is swapped only when SetValue reports a change, so setting the current
      // mode again does not refresh.
      set { if (SetValue(ref fCacheViewMode, value, () => CacheViewMode)) { _SwitchCacheViewModel(); } }
    }
    public bool SearchActivated
    {
      get { return fSearchActivated; }
      set { SetValue(ref fSearchActivated, value, () => SearchActivated); }
    }
    public string SearchText
    {
      // The getter is private because the text is only read here, when a search filter is built.
      private get { return fSearchText; }
      // Each accepted change runs _Search at once, so filtering does not wait for SearchCommand.
      set { if (SetValue(ref fSearchText, value, () => SearchText)) { _Search(); } }
    }
    public IEditCacheViewModel EditCache { get { return fEditCache; } }
    public IViewCacheViewModel ViewCache { get { return fViewCache; } }
    public IMetaCacheViewModel MetaCache { get { return fMetaCache; } }
    public ICommand ShowAllCommand { get; private set; }
    public ICommand SearchCommand { get; private set; }
    public ICommand TriggerSearchCommand { get; private set; }
    public ICommand EditCommand { get; private set; }
    public ICommand ViewCommand { get; private set; }
    public ICommand SettingsCommand { get; private set; }
    public ICommand DeleteCommand { get; private set; }
    public ICommand CopyCommand { get; private set; } // Backup
    public ICommand TrashCommand { get; private set; } // Purge
    public ICommand GoHomeCommand { get; private set; }
    /// <summary>
    /// Forwards the target to whichever cache model is active.
    /// </summary>
    public void UpdateCommandStates(object target, CommandMode mode = CommandMode.CommandItem)
    {
      _CacheViewModel.UpdateCommandStates(target);
    }
    protected override HelpKey _ProvideHelpKeyCore()
    {
      return HelpKey.ControlPanel_Cache;
    }
    protected override bool _OnCancelCore()
    {
      return true;
    }
    /// <summary>
    /// Shuts down the inline view manager and all three cache models before the base shutdown runs.
    /// </summary>
    protected override void _ShutDownCore()
    {
      ViewManager.ShutDown();
      fEditCache.ShutDown();
      fViewCache.ShutDown();
      fMetaCache.ShutDown();
      base._ShutDownCore();
    }
    /// <summary>
    /// A request for any view other than Cache deselects this page instead of displaying it.
    /// </summary>
    protected override void _OnConfigViewRequested(ConfigViewRequestedEvent evt)
    {
      if (evt.ViewMode == ViewMode.Cache)
      {
        _DisplayView(evt);
      }
      else
      {
        IsSelected = false;
      }
    }
    private void _OnCacheCommandRequested(CacheCommandRequestedEvent evt)
    {
      _ExecuteCommand(evt);
    }
    private void _OnDisplayUpdateRequested(DisplayUpdateRequestedEvent evt)
    {
      _UpdateDisplay();
    }
    private void _Search()
    {
      // Null or empty text publishes nothing.
      if (!string.IsNullOrEmpty(SearchText))
      {
        _PubSub.Publish(new FilterCacheItemsRequestedEvent(fCacheViewMode, _CreateCacheItemsFilter()));
      }
    }
    private bool _CanSearch()
    {
      // Disabled in Meta mode and while an inline view is shown.
      return _MainViewDisplayed && (CacheViewMode != CacheViewMode.Meta);
    }
    private void _TriggerSearch()
    {
      SearchActivated = true;
    }
    /// <summary>
    /// Unlike _CanSearch, this ignores the inline view and checks only for Edit or View mode.
    /// </summary>
    private bool _CanTriggerSearch()
    {
      return (CacheViewMode == CacheViewMode.Edit) || (CacheViewMode == CacheViewMode.View);
    }
    private void _ShowAllItems()
    {
      _PubSub.Publish(new ShowAllCacheItemsRequestedEvent(fCacheViewMode));
    }
    private bool _CanShowAllItems()
    {
      return _MainViewDisplayed && (CacheViewMode != CacheViewMode.Meta);
    }
    private void _SwitchToEditCache()
    {
      CacheViewMode = CacheViewMode.Edit;
    }
    private bool _CanSwitchToEditCache()
    {
      return _MainViewDisplayed && (CacheViewMode != CacheViewMode.Edit);
    }
    private void _SwitchToViewCache()
    {
      CacheViewMode = CacheViewMode.View;
    }
    private bool _CanSwitchToViewCache()
    {
      return _MainViewDisplayed && (CacheViewMode != CacheViewMode.View);
    }
    private void _SwitchToMetaCache()
    {
      CacheViewMode = CacheViewMode.Meta;
    }
    private bool _CanSwitchToMetaCache()
    {
      return _MainViewDisplayed && (CacheViewMode != CacheViewMode.Meta);
    }
    private void _DeleteCacheItems()
    {
      // Deletion waits for the alert result; any result other than Ok leaves the cache untouched.
      _PubSub.Publish
      (
        new AlertBoardRequestedEvent
        {
          Message = L10NService[NlsKey.ConfirmDeleteCacheItems],
          ResultAction = result =>
          {
            if (result == AlertResult.Ok)
            {
              _CacheViewModel.DeleteCacheItems();
              // Once the items are removed, documents that are no longer cached are asked to
              // close, and the page then refreshes so the list is read again.
              _PubSub.Publish(new CloseDocumentsNotCachedRequestedEvent());
              _UpdateDisplay();
            }
          }
        }
      );
    }
    private void _BackupCache()
    {
      // Backup returns a file path, which is handed to the SelectFile extension.
      string filePath = fCacheProvider.Backup();
      filePath.SelectFile();
    }
    private bool _CanBackupCache()
    {
      return _MainViewDisplayed;
    }
    private void _PurgeCache()
    {
      _PubSub.Publish
      (
        new AlertBoardRequestedEvent
        {
          Message = string.Format(L10NService[NlsKey.ConfirmPurgeCache], _CacheViewModel.CacheName),
          ResultAction = result =>
          {
            if (result == AlertResult.Ok)
            {
              _CacheViewModel.PurgeCache();
              _UpdateDisplay();
            }
          }
        }
      );
    }
    private bool _CanPurgeCache()
    {
      return _MainViewDisplayed && (fCacheViewMode != CacheViewMode.Meta);
    }
    private void _Exit()
    {
      // Leaving publishes a request for the Selector view rather than changing the selection here.
      _PubSub.Publish(new ConfigViewRequestedEvent(ViewMode.Selector));
    }
    private bool _CanExit()
    {
      return _MainViewDisplayed;
    }
    private ICacheViewModel _CacheViewModel
    {
      // An as-cast, so it yields null when the active model does not implement ICacheViewModel.
      get { return fActiveViewModel as ICacheViewModel; }
    }
    private bool _MainViewDisplayed
    {
      // False while the inline view manager is showing an inline view, which disables most
      // commands.
      get { return !ViewManager.InlineViewDisplayed; }
    }
    private void _InitializeViewModel()
    {
      // Starts in Edit mode; through the setter this makes EditCache the active model.
      CacheViewMode = CacheViewMode.Edit;
      _UpdateDialogTitle();
    }
    private void _InitializeCommands()
    {
      // Each Prism DelegateCommand pairs an action with its can-execute check, and
      // _UpdateCommandStates re-queries those checks.
      ShowAllCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(_ShowAllItems, _CanShowAllItems);
      SearchCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(_Search, _CanSearch);
      TriggerSearchCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(_TriggerSearch, _CanTriggerSearch);
      EditCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(_SwitchToEditCache, _CanSwitchToEditCache);
      ViewCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(_SwitchToViewCache, _CanSwitchToViewCache);
      SettingsCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(_SwitchToMetaCache, _CanSwitchToMetaCache);
      // Built without a can-execute check, so this command always reports itself executable.
      DeleteCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(_DeleteCacheItems);
      CopyCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(_BackupCache, _CanBackupCache);
      TrashCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(_PurgeCache, _CanPurgeCache);
      GoHomeCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(_Exit, _CanExit);
    }
    private void _SubscribeEvents()
    {
      // Cache command events go to _ExecuteCommand and display update events go to _UpdateDisplay;
      // InlineViewManager publishes the display updates.
      _PubSub.Subscribe<CacheCommandRequestedEvent>(_OnCacheCommandRequested);
      _PubSub.Subscribe<DisplayUpdateRequestedEvent>(_OnDisplayUpdateRequested);
    }
    private void _SwitchCacheViewModel()
    {
      // There is no default case: an unmatched mode keeps the previous active model, but the
      // display still refreshes.
      switch (fCacheViewMode)
      {
        case CacheViewMode.Edit:
          fActiveViewModel = EditCache;
          break;
        case CacheViewMode.View:
          fActiveViewModel = ViewCache;
          break;
        case CacheViewMode.Meta:
          fActiveViewModel = MetaCache;
          break;
      }
      _UpdateDisplay();
    }
    private void _DisplayView(ConfigViewRequestedEvent evt)
    {
      // If the login check fails, the event is marked cancelled so the requester can see that the
      // view did not open.
      if (_EnsureLoggedIn())
      {
        IsSelected = true;
        _NotifyViewActivated(this);
        _UpdateDisplay();
      }
      else { evt.IsCancelled = true; }
    }
    private void _UpdateDisplay()
    {
      // Properties are raised first so that bindings read the new active model, then the title and
      // command states follow.
      RaiseAllPropertiesChanged();
      _UpdateDialogTitle();
      _UpdateCommandStates();
    }
    private void _UpdateDialogTitle()
    {
      DialogTitle = L10NService[_FindDialogTitleKey()];
    }
    private NlsKey _FindDialogTitleKey()
    {
      // Any mode outside the three cases falls back to NlsKey.None.
      switch (fCacheViewMode)
      {
        case CacheViewMode.Edit: return NlsKey.DialogCacheEditMode;
        case CacheViewMode.View: return NlsKey.DialogCacheViewMode;
        case CacheViewMode.Meta: return NlsKey.DialogCacheMetaMode;
        default: return NlsKey.None;
      }
    }
    private void _UpdateCommandStates()
    {
      // Only these eight commands are re-checked; TriggerSearchCommand and DeleteCommand are not
      // in the list.
      _UpdateCommandStates
      (
        new ICommand[]
        {
          ShowAllCommand,
          SearchCommand,
          EditCommand,
          ViewCommand,
          SettingsCommand,
          CopyCommand,
          TrashCommand,
          GoHomeCommand
        }
      );
    }
    private void _ExecuteCommand(CacheCommandRequestedEvent evt)
    {
      // Keys 50 and 51 pin and unpin in ViewCache, 41 opens the active cache folder, 1001 and 1002
      // become operation requests, and 1080 and 1081 start the delete prompt; any other key is
      // ignored.
      switch (evt.ActionKey)
      {
        case 50: _PinViewItems(); break;
        case 51: _UnpinViewItems(); break;
        case 41: _OpenCacheFolder(); break;
        case 1001:
        case 1002: _ExecuteOperation(evt); break;
        case 1080:
        case 1081: _DeleteCacheItems(); break;
      }
    }
    private void _ExecuteOperation(CacheCommandRequestedEvent evt)
    {
      // Each selected URL becomes an SpLocator, version data is queried for all of them in one
      // call, and its VersionMode is copied onto the event; InlineViewManager._StartViewCore
      // switches on the same keys 1001 and 1002.
      var locators = evt.SelectedItemUrls.Select(id => new SpLocator(id)).ToArray();
      var data = fDataProvider.QueryVersionData(locators);
      var opEvt = new OperationRequestedEvent { ActionKey = evt.ActionKey, Locators = locators, VersionData = data, VersionMode = data.VersionMode };
      _PubSub.Publish(opEvt);
    }
    private void _PinViewItems()
    {
      // Pinning and unpinning always act on ViewCache, whatever the current mode.
      ViewCache.PinItems();
      _UpdateDisplay();
    }
    private void _UnpinViewItems()
    {
      ViewCache.UnpinItems();
      _UpdateDisplay();
    }
    private void _OpenCacheFolder()
    {
      _CacheViewModel.OpenCacheFolder();
    }
    private Predicate<object> _CreateCacheItemsFilter()
    {
      // The text is captured now, so later edits cannot change a predicate that was already
      // published; each search builds a new one.
      var text = SearchText;
      return obj =>
      {
        var item = obj as ISpCacheItemData;
        // Objects that are not cache items are rejected; with text "abc", an item is kept only
        // when its ContainsIgnoreCase("abc") returns true.
        return item != null && item.ContainsIgnoreCase(text);
      };
    }
  }
}
