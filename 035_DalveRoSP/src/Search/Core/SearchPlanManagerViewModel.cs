/*
 * Coordinates a search-plan dialog that switches between an ad hoc "new search" editor and a list
 * of saved plans. Selection, saving, reset and execution are routed to whichever child manager
 * matches the current ViewMode. Requests arrive as ManageSearchPlansRequestedEvent through the
 * pub/sub bus, and every exit path goes through _CLose, which exits the saved manager, forgets the
 * remembered event source and invokes CloseBehavior. Plan view models are built by the two
 * _CreateSearchPlan overloads, which pass this object as the change monitor so that plan edits
 * reach NotifyChange and refresh the Execute command.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using DalveRo.Library;
using DalveRo.Library.Condition.Operator;
using DalveRo.Library.Extension;
using DalveRo.Library.Feature;
using DalveRo.Library.Model;
using DalveRo.Library.Profile;
using DalveRo.SP.Common;
using DalveRo.SP.Common.Base;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Common.Profile;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Domain.Search;
using DalveRo.SP.Event;
using DalveRo.SP.Message;
using DalveRo.SP.Search.Event;
using DalveRo.Wpf.Library.Service;
using XCondOp = DalveRo.Library.Condition.Operator;

namespace DalveRo.SP.Search.Core
{
  internal sealed class SearchPlanManagerViewModel : ViewModelBase, ISearchPlanManagerViewModel, IShutDown, IObjectModeMonitor
  {
    public SearchPlanManagerViewModel(
      IXspServiceProvider xspProvider,
      IPrismServiceProvider prismProvider,
      IAdhocSearchPlanManagerViewModel adhocSearchPlanManager,
      ISavedSearchPlanManagerViewModel savedSearchPlanManager,
      IDisplayProfileManager profileManager,
      ILogicOperatorProvider logicOperatorProvider,
      ISelectOperatorProvider selectorProvider)
      : base(xspProvider, prismProvider)
    {
      AdhocSearchPlanManager = adhocSearchPlanManager;
      SavedSearchPlanManager = savedSearchPlanManager;
      fProfileManager = profileManager;
      fLogicOperatorProvider = logicOperatorProvider;
      fSelectorProvider = selectorProvider;

      // _Initialize reads SavedSearchPlanManager and the providers through the plan factory, so
      // the assignments above must come first; commands and event subscriptions are set up
      // afterwards.
      _Initialize();
      _InitializeCommands();
      _SubscribeEvents();
    }

    public IAdhocSearchPlanManagerViewModel AdhocSearchPlanManager { get; private set; }

    public ISavedSearchPlanManagerViewModel SavedSearchPlanManager { get; private set; }

    public bool IsSelected
    {
      get { return fIsSelected; }
      set { SetValue(ref fIsSelected, value, () => IsSelected); }
    }

    /// <summary>
    /// One-way switch: once true, every later assignment is ignored, so standalone mode cannot be
    /// turned off; turning it on also marks the view selected.
    /// </summary>
    public bool IsStandalone
    {
      get { return fIsStandalone; }
      
      set
      {
        if (fIsStandalone)
        {
          return;
        }

        fIsStandalone = value;

        if (fIsStandalone)
        {
          IsSelected = true;
        }
      }
    }

    /// <summary>
    /// Write-only from outside; _CLose invokes it, if set, after the saved manager has exited.
    /// </summary>
    public Action CloseBehavior
    {
      private get; set;
    }

    public IEnumerable<NamedLogicOperator> Combiners
    {
      get { return fLogicOperatorProvider.Combiners; }
    }

    /// <summary>
    /// Assignments only take effect in SearchPlans mode and are silently dropped in NewSearch mode;
    /// the getter returns null after shutdown, when the child managers have been cleared.
    /// </summary>
    public ISearchPlanViewModel SelectedSearch
    {
      set
      {
        if (ViewMode == ViewMode.SearchPlans)
        {
          SavedSearchPlanManager.SelectedSearch = value;
          _UpdateDisplay();
        }
      }
      get
      {
        if (ViewMode == ViewMode.NewSearch && AdhocSearchPlanManager != null)
        {
          return AdhocSearchPlanManager.SelectedSearch;
        }
        else if (ViewMode == ViewMode.SearchPlans && SavedSearchPlanManager != null)
        {
          return SavedSearchPlanManager.SelectedSearch;
        }

        return null;
      }
    }

    /// <summary>
    /// Builds new Key/Title pairs on every read, so the titles reflect the localization service's
    /// current strings.
    /// </summary>
    public IEnumerable<object> ViewModes
    {
      get
      {
        return new[]
        {
          new { Key = ViewMode.NewSearch, Title = L10NService[NlsKey.Search_NewSearch] },
          new { Key = ViewMode.SearchPlans, Title = L10NService[NlsKey.Search_SavedSearches] }
        };
      }
    }

    public ViewMode ViewMode
    {
      get { return fViewMode; }
      
      set
      {
        // The display and command refresh runs only when SetValue reports an actual change.
        if (SetValue(ref fViewMode, value, () => ViewMode))
        {
          _UpdateDisplay();
        }
      }
    }

    public bool ViewModeEnabled
    {
      get { return _viewModeEnabled; }
      private set { SetValue(ref _viewModeEnabled, value, () => ViewModeEnabled); }
    }

    /// <summary>
    /// Write-only trigger. Values rejected by HasContent are ignored; otherwise the action depends
    /// on the current mode.
    /// </summary>
    public string NewSearchPlanName
    {
      set
      {
        if (!value.HasContent())
        {
          return;
        }

        // In NewSearch mode the current ad hoc plan is saved under the given name, selected in the
        // saved list, and the dialog switches to the saved view.
        if (ViewMode == ViewMode.NewSearch)
        {
          var adhocSearch = AdhocSearchPlanManager.SelectedSearch;
          SavedSearchPlanManager.SaveSearch(adhocSearch, value);
          SavedSearchPlanManager.SelectSearch(adhocSearch);

          // The ViewMode setter already refreshes the display and commands, so this branch needs
          // no explicit refresh.
          ViewMode = ViewMode.SearchPlans;
        }
        else
        {
          // In SearchPlans mode the mode does not change, so the new plan is created through the
          // request-based factory and Execute is refreshed by hand.
          var untitledSearch = SavedSearchPlanManager.CreateSearch(value, _CreateSearchPlan);
          SavedSearchPlanManager.SelectSearch(untitledSearch);

          _UpdateCommandStates(ExecuteSearchCommand);
        }

        RaisePropertyChanged(() => SelectedSearch);
      }
    }

    public SearchResultHostId SelectedResultHostId
    {
      get { return fSelectedResultHostId; }
      
      private set
      {
        if (SetValue(ref fSelectedResultHostId, value, () => SelectedResultHostId))
        {
          // Rebuilds the hint whenever the host changes by inserting the host's localized name
          // into the mixed/close-results message template.
          SelectedResultHostIdHint = L10NService.Emplace(NlsKey.SearchResult_Hint_Mix_Close_Results, L10NService[fSelectedResultHostId]);
        }
      }
    }

    public string SelectedResultHostIdHint
    {
      get { return fSelectedResultHostIdHint; }
      private set { SetValue(ref fSelectedResultHostIdHint, value, () => SelectedResultHostIdHint); }
    }

    public ICommand HelpCommand
    {
      get; private set;
    }

    public ICommand SelectSearchResultHostCommand
    {
      get; private set;
    }

    public ICommand ResetSearchCommand
    {
      get; private set;
    }

    public ICommand ExecuteSearchCommand
    {
      get; private set;
    }

    public ICommand ExitSearchCommand
    {
      get; private set;
    }

    /// <summary>
    /// Remembers the requester so that a later execute event can carry it. The ad hoc plan gets
    /// both factories, one for wrapping existing plans and one for new requests, and the saved list
    /// is adjusted to the same request.
    /// </summary>
    public void StartNewSearch(
      object source,
      ManageSearchPlanRequest request)
    {
      fEventSource = source;
      
      AdhocSearchPlanManager.CreateSearch(
        request,
        _CreateSearchPlan,
        _CreateSearchPlan);

      SavedSearchPlanManager.AdjustSearchList(request);
      RaiseAllPropertiesChanged();

      ViewModeEnabled = true;
    }

    /// <summary>
    /// With a request this behaves like StartNewSearch and then shows the saved list; without one,
    /// mode switching is disabled so the user stays on the saved plans.
    /// </summary>
    public void ShowSearchPlans(
      object source,
      ManageSearchPlanRequest request)
    {
      if (request != null)
      {
        StartNewSearch(source, request);
      }
      else
      {
        ViewModeEnabled = false;
      }

      ViewMode = ViewMode.SearchPlans;
    }

    /// <summary>
    /// Called by plan view models created here, which pass this object as their monitor, whenever a
    /// plan that is not new changes.
    /// </summary>
    public void NotifyChange()
    {
      _RefreshCommandStates();
    }

    /// <summary>
    /// Child managers are shut down and set to null, so SelectedSearch returns null from then on.
    /// </summary>
    protected override void _ShutDownCore()
    {
      if (AdhocSearchPlanManager != null)
      {
        AdhocSearchPlanManager.ShutDown();
        AdhocSearchPlanManager = null;
      }

      if (SavedSearchPlanManager != null)
      {
        SavedSearchPlanManager.ShutDown();
        SavedSearchPlanManager = null;
      }

      base._ShutDownCore();
    }

    //
    // PRIVATE
    //

    private void _OnManageSearchPlansRequested(ManageSearchPlansRequestedEvent evt)
    {
      // Ad hoc requests force NewSearch mode after setup; ShowSearchPlans already switches to
      // SearchPlans itself.
      if (evt.AdhocSearch)
      {
        StartNewSearch(evt.Source, evt.ManageSearchPlansRequest);
        ViewMode = ViewMode.NewSearch;
      }
      else
      {
        ShowSearchPlans(evt.Source, evt.ManageSearchPlansRequest);
      }

      IsSelected = true;
    }

    private void _OnSearchPlanSelected(SearchPlanSelectedEvent evt)
    {
      _UpdateDisplay();
    }

    private void _SelectSearchResultHost(object obj)
    {
      SelectedResultHostId = (SearchResultHostId) obj;
    }

    private void _ResetSearchPlan()
    {
      if (SelectedSearch != null)
      {
        SelectedSearch.Reset();
        RaisePropertyChanged(() => SelectedSearch);
      }
    }

    private void _ExecuteSearchPlan()
    {
      // The ad hoc plan is committed first so that SelectedSearch.Id names a built plan when the
      // event is created.
      if (ViewMode == ViewMode.NewSearch)
      {
        AdhocSearchPlanManager.CommitSearch();
      }

      var evt = new ExecuteSearchRequestedEvent(SelectedSearch.Id, fEventSource, fSelectedResultHostId);
      // Publishing is not done here; it is handed to the saved manager's Exit as the search
      // action, with Silent commit mode.
      _CLose(SearchPlanCommitMode.Silent, () => _RequestSearch(evt));
    }

    private bool _CanExecuteSearchPlan()
    {
      // Always allowed in NewSearch mode; in saved mode a plan must be selected and not marked
      // removed.
      return ViewMode == ViewMode.NewSearch || (SelectedSearch != null && SelectedSearch.CanExecute);
    }

    private void _ExitSearch()
    {
      // Closing without a search action and with Prompt commit mode.
      _CLose(SearchPlanCommitMode.Prompt);
    }

    private void _Initialize()
    {
      ViewMode = ViewMode.NewSearch;
      ViewModeEnabled = true;
      // Setting the host here also fills in SelectedSearchHostIdHint through the setter.
      SelectedResultHostId = SearchResultHostId.AdjacentPane;

      SavedSearchPlanManager.Initialize(_CreateSearchPlan);
      RaisePropertiesChanged(new[] { "AdhocSearchPlanManager", "SavedSearchPlanManager" });
    }

    private void _InitializeCommands()
    {
      HelpCommand = new DelegateCommand(() => _ShowHelp(HelpKey.SearchPlanDlg));
      SelectSearchResultHostCommand = new DelegateCommand<object>(_SelectSearchResultHost);
      ResetSearchCommand = new DelegateCommand(_ResetSearchPlan);
      // Only this command has a can-execute predicate, which is why _RefreshCommandStates
      // refreshes just this command.
      ExecuteSearchCommand = new DelegateCommand(_ExecuteSearchPlan, _CanExecuteSearchPlan);
      ExitSearchCommand = new DelegateCommand(_ExitSearch);
    }

    private void _SubscribeEvents()
    {
      _PubSub.Subscribe<ManageSearchPlansRequestedEvent>(_OnManageSearchPlansRequested);
      _PubSub.Subscribe<SearchPlanSelectedEvent>(_OnSearchPlanSelected);
    }

    private void _UpdateDisplay()
    {
      RaiseAllPropertiesChanged();
      _RefreshCommandStates();
    }

    private void _RefreshCommandStates()
    {
      _UpdateCommandStates(new[] {
        ExecuteSearchCommand });
    }
    
    private void _CLose(
      SearchPlanCommitMode commitMode,
      Action searchAction = null)
    {
      SavedSearchPlanManager.Exit(commitMode, searchAction);
      // Clearing the source keeps a later search from reporting the previous requester.
      fEventSource = null;

      if (CloseBehavior != null)
      {
        CloseBehavior();
      }
    }

    private void _RequestSearch(ExecuteSearchRequestedEvent evt)
    {
      _PubSub.Publish(evt);
    }

    private ISearchPlanViewModel _CreateSearchPlan(Domain.Search.Plan.ISearchPlan plan)
    {
      return new SearchPlanViewModel(
        fProfileManager,
        fLogicOperatorProvider,
        fSelectorProvider, 
        this,
        plan);
    }

    /// <summary>
    /// This factory changes the request before using it. NewPlanId becomes a timestamp, and the
    /// same timestamp is stamped into the localized "new plan" name, so the id and the name share
    /// it. The SearchPlanViewModel constructor then reads both values from the request.
    /// </summary>
    private ISearchPlanViewModel _CreateSearchPlan(ManageSearchPlanRequest request)
    {
      //
      // New ISearchPlanViewModel ID is timestamp of "now".
      //
      request.NewPlanId = string.Empty.Timestampfy();
      //
      // New ISearchPlanViewModel name is timestamp of "new plan [timestamp]"
      //
      request.NewPlanName = L10NService[NlsKey.Search_NewSearchPlan].Timestampfy(request.NewPlanId);
      
      return new SearchPlanViewModel(
        fProfileManager,
        fLogicOperatorProvider,
        fSelectorProvider,
        this,
        request);
    }

    private readonly IDisplayProfileManager fProfileManager;
    private readonly ILogicOperatorProvider fLogicOperatorProvider;
    private readonly ISelectOperatorProvider fSelectorProvider;

    private ViewMode fViewMode;
    private bool _viewModeEnabled;
    private bool fIsSelected;
    private bool fIsStandalone;
    private SearchResultHostId fSelectedResultHostId;
    private string fSelectedResultHostIdHint;
    private object fEventSource;
  }
}
