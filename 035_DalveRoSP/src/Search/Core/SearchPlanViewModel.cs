/*
 * Wraps a stored or newly requested search plan as an editable view model made of meta, filter and
 * field child view models, and tracks its lifecycle through an ObjectMode. The children receive
 * this object as their monitor and call NotifyChange on edits; that call marks a plan that is not
 * new as Modified and forwards the change to the owning monitor. Commit writes the children into
 * the manager's plan builder and replaces the stored plan, or deletes it if the plan was removed;
 * Rollback reloads the children from the stored plan. Field loading runs as a unit of work whose
 * progress drives IsLoading.
 */
using Microsoft.Practices.Prism.Commands;
using DalveRo.Library.Extension;
using DalveRo.Library.Work;
using DalveRo.Library.Model;
using DalveRo.SP.Common.Profile;
using DalveRo.SP.Domain.Search.Plan.Builder;
using DalveRo.SP.Search.Event;
using DalveRo.Wpf.Library.Base;
using UnitOfWork = DalveRo.Library.Work.UnitOfWork;

namespace DalveRo.SP.Search.Core
{
  using DalveRo.Library;
  using DalveRo.Library.Condition.Operator;
  using DalveRo.Library.Model;
  using DalveRo.SP.Domain.Search;

  using IObjectModeMonitor = DalveRo.Library.Model.IObjectModeMonitor;

  internal sealed class SearchPlanViewModel : NotificationObject, ISearchPlanViewModel, IObjectModeMonitor
  {
    public SearchPlanViewModel(
      IDisplayProfileManager profileManager,
      ILogicOperatorProvider logicOperatorProvider,
      ISelectOperatorProvider selectorProvider,
      IObjectModeMonitor modeMonitor,
      Domain.Search.Plan.ISearchPlan searchPlan)
      : this(profileManager, modeMonitor)
    {
      fSearchPlan = searchPlan;
      // Must be set before _FindFieldsProfile, which looks up the profile by this URL.
      _ListRelativeUrl = fSearchPlan.SearchMeta.ListRelativeUrl;

      var fieldsProfile = _FindFieldsProfile(profileManager);

      SearchMeta = new SearchMetaViewModel(this, fSearchPlan.SearchMeta);
      SearchFilters = new SearchFiltersViewModel(this, fieldsProfile, logicOperatorProvider, selectorProvider,  fSearchPlan.SearchFilters);
      SearchFields = new SearchFieldsViewModel(this, fieldsProfile, fSearchPlan.SearchFields);
      
      _SetMode(ObjectMode.Existing);
    }

    /// <summary>
    /// Builds an unsaved plan from a request whose NewPlanId and NewPlanName are already filled in.
    /// fSearchPlan stays null, so Load does nothing and Rollback is skipped.
    /// </summary>
    public SearchPlanViewModel(
      IDisplayProfileManager profileManager,
      ILogicOperatorProvider logicOperatorProvider,
      ISelectOperatorProvider selectorProvider, 
      IObjectModeMonitor modeMonitor,
      Message.ManageSearchPlanRequest request)
      : this(profileManager, modeMonitor)
    {
      _ListRelativeUrl = request.ListId.Path;
      var fieldsProfile = profileManager.FindFieldsProfile(request.ListId);
      SearchMeta = new SearchMetaViewModel(this, request.NewPlanId, request.NewPlanName, request.ListId, request.FolderId);
      SearchFilters = new SearchFiltersViewModel(this, fieldsProfile, logicOperatorProvider, selectorProvider);
      SearchFields = new SearchFieldsViewModel(this, fieldsProfile);

      _SetMode(ObjectMode.New);
    }

    /// <summary>
    /// Shared setup: each instance gets its own unit of work, which Load, Reload and Dispose use to
    /// track field loading.
    /// </summary>
    private SearchPlanViewModel(IDisplayProfileManager profileManager, IObjectModeMonitor modeMonitor)
        {
            fModeMonitor = modeMonitor;
            fProfileManager = profileManager;
            fUnitOfWork = new UnitOfWork();
        }

    public ISearchMetaViewModel SearchMeta
    {
      get { return fSearchMeta; }
      set { SetValue(ref fSearchMeta, value, () => SearchMeta); }
    }

    public ISearchFiltersViewModel SearchFilters
    {
      get { return fSearchFilters; }
      set { SetValue(ref fSearchFilters, value, () => SearchFilters); }
    }

    public ISearchFieldsViewModel SearchFields
    {
      get { return fSearchFields; }
      set { SetValue(ref fSearchFields, value, () => SearchFields); }
    }

    public bool IsSelected
    {
      get { return fIsSelected; }
      set { SetValue(ref fIsSelected, value, () => IsSelected); }
    }

    public string Id
    {
      get { return SearchMeta.Id; }
    }

    public string Name
    {
      get { return SearchMeta.Name; }
      private set { SearchMeta.Name = value; }
    }

    public bool IsNew
    {
      get { return fMode == ObjectMode.New; }
    }

    public bool IsModified
    {
      get { return fMode == ObjectMode.Modified; }
    }

    public bool IsRemoved
    {
      get { return fMode == ObjectMode.Removed; }
    }

    public bool ShouldSave
    {
      get { return (IsNew || IsModified || IsRemoved) && CanSave; }
    }

    public bool IsLoading
    {
        get { return fUnitOfWork.InProgress; }
    }

    public bool CanSave
    {
      get { return fMode != ObjectMode.Existing; }
    }

    public bool CanRevert
    {
      get { return IsModified || IsRemoved; }
    }

    /// <summary>
    /// Removed plans cannot be executed; the manager's Execute predicate reads this.
    /// </summary>
    public bool CanExecute
    {
      get { return !IsRemoved; }
    }

    /// <summary>
    /// Compares by Id only; other must not be null.
    /// </summary>
    public bool MatchById(ISearchPlanViewModel other)
    {
      return Id.MatchIgnoreCase(other.Id);
    }

    public void Load(IPubSub pubsub)
    {
      if (_CanLoad)
      {
        _Load(pubsub);
      }
    }

    /// <summary>
    /// Looks up the fields profile again, reloads filters and fields with it, then finishes the
    /// unit of work so that IsLoading can clear.
    /// </summary>
    public void Reload()
    {
      var fieldsProfile = _FindFieldsProfile(fProfileManager);
      fSearchFilters.Reload(fieldsProfile);
      fSearchFields.Load(fieldsProfile);
      fUnitOfWork.Finish();
    }

    public void Rename(string aName)
    {
      Name = aName;
    }

    /// <summary>
    /// The URL is copied in the initializer before the children are cloned; each child is cloned
    /// with the clone as its owner. The clone starts as New with no stored plan, so Rollback does
    /// nothing for it.
    /// </summary>
    public ISearchPlanViewModel Clone()
    {
      var clone = new SearchPlanViewModel(fProfileManager, fModeMonitor)
      {
        _ListRelativeUrl = _ListRelativeUrl
      };
      clone.SearchMeta = SearchMeta.Clone(clone);
      clone.SearchFilters = SearchFilters.Clone(clone);
      clone.SearchFields = SearchFields.Clone(clone);
      clone._SetMode(ObjectMode.New);

      return clone;
    }

    public void Remove()
    {
      _SetMode(ObjectMode.Removed);
    }

    /// <summary>
    /// A removed plan is deleted from the manager; any other plan is rebuilt, stored as the new
    /// fSearchPlan and marked Existing.
    /// </summary>
    public void Commit(Domain.Search.ISearchPlanManager searchManager)
    {
      if (IsRemoved)
      {
        searchManager.Delete(fSearchPlan);
      }
      else
      {
        _Build(searchManager);
        _SetMode(ObjectMode.Existing);
      }
    }

    /// <summary>
    /// Builds the plan through BuildAdhoc and leaves the mode unchanged.
    /// </summary>
    public void CommitAdhoc(Domain.Search.ISearchPlanManager searchManager)
    {
      _BuildAdhoc(searchManager);
    }

    /// <summary>
    /// New plans have no stored plan to restore, so they are left as they are.
    /// </summary>
    public void Rollback()
    {
      if (!IsNew)
      {
        SearchMeta.Initialize(fSearchPlan.SearchMeta);
        SearchFilters.Initialize(fSearchPlan.SearchFilters);
        SearchFields.Initialize(fSearchPlan.SearchFields);
        _SetMode(ObjectMode.Existing);
      }
    }

    public void Reset()
    {
      SearchMeta.Reset();
      SearchFilters.Reset();
      SearchFields.Reset();
    }

    /// <summary>
    /// New plans stay New. Others become Modified, and the parent monitor is told about every
    /// change, even when the plan was already Modified.
    /// </summary>
    public void NotifyChange()
    {
      if (!IsNew)
      {
        _SetMode(ObjectMode.Modified);
        fModeMonitor.NotifyChange();
      }
    }

    /// <summary>
    /// Cancels any field load still in progress.
    /// </summary>
    public void Dispose()
    {
      fUnitOfWork.Cancel();
    }

    //
    // PRIVATE
    //

    private string _ListRelativeUrl
    {
      get; set;
    }

    private DalveRo.Library.Profile.IFieldsProfile _FindFieldsProfile(IDisplayProfileManager profileManager)
    {
      return profileManager.FindFieldsProfile(_ListRelativeUrl);
    }

    /// <summary>
    /// Property notifications are raised only when the mode actually changes.
    /// </summary>
    private void _SetMode(ObjectMode mode)
    {
      if (fMode != mode)
      {
        fMode = mode;
        _UpdateDisplayForMode();
      }
    }

    private void _UpdateDisplayForMode()
    {
      RaisePropertyChanged(() => IsNew);
      RaisePropertyChanged(() => IsModified);
      RaisePropertyChanged(() => IsRemoved);
      // IsLoading is included because this method is also the callback passed to the unit of work
      // in _Load.
      RaisePropertyChanged(() => IsLoading);
    }

    private void _Build(Domain.Search.ISearchPlanManager searchManager)
    {
      var builder = _StartBuild(searchManager);
      fSearchPlan = builder.Build(fSearchPlan);
    }

    private void _BuildAdhoc(Domain.Search.ISearchPlanManager searchManager)
    {
      var builder = _StartBuild(searchManager);
      fSearchPlan = builder.BuildAdhoc(fSearchPlan);
    }

    /// <summary>
    /// Each child writes its state into its part of the manager's builder; the same filled builder
    /// then serves both Build and BuildAdhoc.
    /// </summary>
    private ISearchPlanBuilder _StartBuild(Domain.Search.ISearchPlanManager searchManager)
    {
      var builder = searchManager.SearchPlanBuilder;
      fSearchMeta.Build(builder.SearchMetaBuilder);
      fSearchFilters.Build(builder.SearchFiltersBuilder);
      fSearchFields.Build(builder.SearchFieldsBuilder);
      return builder;
    }

    /// <summary>
    /// Loads only when no unit of work is running and the field child reports that it needs
    /// loading.
    /// </summary>
    private bool _CanLoad
    {
      get { return !fUnitOfWork.InProgress && fSearchFields.ShouldLoad; }
    }

    private void _Load(IPubSub pubsub)
    {
      // New and cloned plans have no stored plan and are never loaded.
      if (fSearchPlan == null)
      {
        return;
      }

      var work = fUnitOfWork.Start(null, _UpdateDisplayForMode, null);
      // Start may return null; only a started unit of work is published, so that the handler of
      // the query event can complete it.
      if (work != null)
      {
        _UpdateDisplayForMode();
        pubsub.Publish(new QuerySearchFieldsRequestedEvent(_ListRelativeUrl, work));
      }
    }

    private readonly IDisplayProfileManager fProfileManager;
    private readonly IObjectModeMonitor fModeMonitor;
    private readonly IUnitOfWork fUnitOfWork;

    private bool fIsSelected;

    private Domain.Search.Plan.ISearchPlan fSearchPlan;
    private ObjectMode fMode;

    private ISearchMetaViewModel fSearchMeta;
    private ISearchFiltersViewModel fSearchFilters;
    private ISearchFieldsViewModel fSearchFields;
  }
}
