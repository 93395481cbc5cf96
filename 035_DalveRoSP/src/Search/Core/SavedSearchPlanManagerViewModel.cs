/*
 * Keeps the list of saved search plans behind the manager screen and drives selection, filtering,
 * rename, clone, delete, save and revert through Prism delegate commands. Initialize must run
 * first, because it creates SearchList from the manager's saved plans. AdjustSearchList then trims
 * the list to the plans that are valid for the request's target path. The list is shown through
 * its default collection view, which sorts with SearchPlanViewModelComparer and filters on
 * FilterMode, so most changes end in a view refresh and a command-state refresh. Edits are
 * committed per plan to the manager and persisted by its Save; other views learn of them through
 * published selected and updated events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using DalveRo.Library;
using DalveRo.Library.Extension;
using DalveRo.SP.Common.Base;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Domain.Search;
using DalveRo.SP.Domain.Search.Plan;
using DalveRo.SP.Event;
using DalveRo.SP.Message;
using DalveRo.SP.Search.Event;
using DalveRo.Wpf.Library.Command;
using DalveRo.Wpf.Library.Service;

namespace DalveRo.SP.Search.Core
{
    internal sealed class SavedSearchPlanManagerViewModel : ViewModelBase, ISavedSearchPlanManagerViewModel
    {
        #region Constructor

        /// <summary>
        /// The constructor only wires commands and subscriptions; the list stays null until
        /// Initialize runs.
        /// </summary>
        public SavedSearchPlanManagerViewModel(IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider, IShellService shellService, ISearchPlanManager searchManager)
            : base(xspProvider, prismProvider)
        {
            fShellService = shellService;
            fSearchManager = searchManager;

            // The filter shows every plan in this mode, both shared and private.
            FilterMode = SearchPlanFilterMode.None;
            _InitializeCommands();
            _SubscribeEvents();
        }

        #endregion

        #region ISavedSearchPlanManagerViewModel

        /// <summary>
        /// A change of selection loads the new plan and refreshes command states, but only when
        /// SetValue reports a change. Setting null just clears the selection.
        /// </summary>
        public ISearchPlanViewModel SelectedSearch
        {
            get { return fSelectedSearch; }
            set
            {
                if (SetValue(ref fSelectedSearch, value, () => SelectedSearch))
                {
                    _SelectSearchPlan();
                }
            }
        }

        public ObservableCollection<ISearchPlanViewModel> SearchList { get; private set; }

        /// <summary>
        /// A changed mode refreshes the default view, so _FilterSearchPlan is applied again to
        /// every plan.
        /// </summary>
        public SearchPlanFilterMode FilterMode
        {
            get { return fFilterMode; }
            set
            {
                if (SetValue(ref fFilterMode, value, () => FilterMode))
                {
                    _FilterSearchPlans();
                }
            }
        }

        public void Initialize(Func<ISearchPlan, ISearchPlanViewModel> factory)
        {
            _InitializeSearchList(factory);
        }

        /// <summary>
        /// The request is kept because CreateSearch and the validity check both use it. After
        /// trimming, the first plan in view order is selected: new plans come first, then the rest
        /// by name, with hidden plans skipped.
        /// </summary>
        public void AdjustSearchList(ManageSearchPlanRequest request)
        {
            fRequest = request;

            _RemoveNotApplicablePlans();
            _SelectFirstSearchPlan();
        }

        /// <summary>
        /// The factory receives the stored request, so the new plan is built for the same target
        /// the list was trimmed for. It is renamed before insertion so the sort places it by its
        /// final name. It is not selected here.
        /// </summary>
        public ISearchPlanViewModel CreateSearch(string searchPlanName, Func<ManageSearchPlanRequest, ISearchPlanViewModel> factory)
        {
            ISearchPlanViewModel newPlan = factory(fRequest);
            newPlan.Rename(searchPlanName);
            _InsertSearchPlan(newPlan);

            return newPlan;
        }

        /// <summary>
        /// An empty or null name keeps the current name. The plan is taken out, committed and then
        /// re-inserted, so the sort places it by its state after the commit. Unlike the save
        /// command, this neither calls the manager's Save nor publishes an update event.
        /// </summary>
        public void SaveSearch(ISearchPlanViewModel searchPlan, string searchPlanName = "")
        {
            if (string.IsNullOrEmpty(searchPlanName) == false)
            {
                searchPlan.Rename(searchPlanName);
            }

            SearchList.Remove(searchPlan);
            searchPlan.Commit(fSearchManager);

            _InsertSearchPlan(searchPlan);
        }

        /// <summary>
        /// Matching is by id rather than by reference, so a different instance of the same plan
        /// selects the list's entry. With no match, the selection is cleared.
        /// </summary>
        public void SelectSearch(ISearchPlanViewModel searchPlan)
        {
            SelectedSearch = SearchList.FirstOrDefault(p => p.MatchById(searchPlan));
        }

        /// <summary>
        /// The manager is saved before the exit check. searchAction then runs whatever the prompt's
        /// answer, including Cancel.
        /// </summary>
        public void Exit(SearchPlanCommitMode commitMode, Action searchAction)
        {
            fSearchManager.Save();

            _TryExit(commitMode);

            if (searchAction != null)
            {
                searchAction();
            }
        }
        #endregion

        #region Commands

        public ICommand FilterSearchPlansCommand { get; private set; }
        public ICommand CloneSearchCommand { get; private set; }
        public ICommand DeleteSearchCommand { get; private set; }

        /// <summary>
        /// These commands stay private and are reached only through the command groups below.
        /// </summary>
        private ICommand RenameSearchCommand { get; set; }
        private ICommand SaveSearchCommand { get; set; }
        private ICommand SaveAllSearchCommand { get; set; }
        private ICommand RevertSearchCommand { get; set; }
        private ICommand RevertAllSearchCommand { get; set; }

        /// <summary>
        /// Each read builds new wrappers with localized names around the same command instances. So
        /// SaveSearchCommand and RevertSearchCommand, which also appear in the other groups, share
        /// one enabled state everywhere.
        /// </summary>
        public IEnumerable<ICommandViewModel> ModifySearchCommands
        {
            get
            {
                return new ICommandViewModel[]
                    {
                        new CommandViewModel {Name = L10NService[NlsKey.CmdRenameSearch], Command = RenameSearchCommand}.Activate(),
                        new CommandViewModel {Name = L10NService[NlsKey.CmdSaveSearch], Command = SaveSearchCommand}.Activate(),
                        new CommandViewModel {Name = L10NService[NlsKey.CmdRevertSearch], Command = RevertSearchCommand}.Activate(),
                        new CommandViewModel {Name = L10NService[NlsKey.CmdDeleteSearch], Command = DeleteSearchCommand}.Activate(),
                        new CommandViewModel {Name = L10NService[NlsKey.CmdCloneSearch], Command = CloneSearchCommand}.Activate()
                    };
            }
        }

        public IEnumerable<ICommandViewModel> SaveSearchCommands
        {
            get
            {
                return new ICommandViewModel[]
                    {
                        new CommandViewModel {Name = L10NService[NlsKey.CmdSaveAction], Command = SaveSearchCommand}.Activate(),
                        new CommandViewModel {Name = L10NService[NlsKey.CmdSaveAllAction], Command = SaveAllSearchCommand}.Activate()
                    };
            }
        }

        public IEnumerable<ICommandViewModel> RevertSearchCommands
        {
            get
            {
                return new ICommandViewModel[]
                    {
                        new CommandViewModel {Name = L10NService[NlsKey.CmdRevertAction], Command = RevertSearchCommand}.Activate(),
                        new CommandViewModel {Name = L10NService[NlsKey.CmdRevertAllAction], Command = RevertAllSearchCommand}.Activate()
                    };
            }
        }

        #endregion

        #region ShutDown

        /// <summary>
        /// The prompt runs before disposal because answering it may commit or roll back plans that
        /// are still in the list.
        /// </summary>
        protected override void _ShutDownCore()
        {
            _AskForSaveModifiedSearchPlan();

            SearchList.ForEach(p => p.Dispose());
            SearchList.Clear();

            base._ShutDownCore();
        }

        #endregion

        #region Event subscription

        /// <summary>
        /// The new name goes to whatever plan is selected, and the event is ignored when none is.
        /// The list is re-sorted because names order it.
        /// </summary>
        private void _OnSearchPlanNameUpdated(SearchPlanNameUpdatedEvent evt)
        {
            if (SelectedSearch != null)
            {
                SelectedSearch.Rename(evt.NewName);

                _Sort();
                _NotifySearchPlanSelected();
            }
        }

        /// <summary>
        /// Only a plan that is still loading is reloaded; a fully loaded selection keeps its state.
        /// </summary>
        private void _OnProfileUpdated(ProfileUpdatedEvent evt)
        {
            if (SelectedSearch != null && SelectedSearch.IsLoading)
            {
                SelectedSearch.Reload();
                _NotifySearchPlanSelected();
            }
        }

        #endregion

        #region Message handler

        /// <summary>
        /// The command parameter must be a boxed SearchPlanFilterMode. Listeners are told of the
        /// selection even though it did not change.
        /// </summary>
        private void _StartFilterSearchPlans(object filterMode)
        {
            FilterMode = (SearchPlanFilterMode)filterMode;
            _NotifySearchPlanSelected();
        }

        #endregion

        #region Commands

        /// <summary>
        /// Nothing is renamed here; the name change is applied when a SearchPlanNameUpdatedEvent
        /// arrives in _OnSearchPlanNameUpdated.
        /// </summary>
        private void _RenameSearchPlan()
        {
            _PubSub.Publish(new SearchPlanNameUpdateRequestedEvent());
        }

        private bool _CanRenameSearchPlan()
        {
            return fSelectedSearch != null && fSelectedSearch.IsRemoved == false && fSelectedSearch.IsLoading == false;
        }

        /// <summary>
        /// The clone is inserted and then selected, and selecting it loads it and refreshes command
        /// states.
        /// </summary>
        private void _CloneSearchPlan()
        {
            ISearchPlanViewModel clonedPlan = fSelectedSearch.Clone();
            _InsertSearchPlan(clonedPlan);
            SelectedSearch = clonedPlan;

            _NotifySearchPlanSelected();
        }

        private bool _CanCloneSearchPlan()
        {
            return fSelectedSearch != null && fSelectedSearch.IsRemoved == false && fSelectedSearch.IsLoading == false;
        }

        /// <summary>
        /// A new plan has never been committed, so it leaves the list at once. An existing plan is
        /// only flagged as removed and stays listed until a save commits the removal. The state
        /// refresh disables rename, clone and delete for it.
        /// </summary>
        private void _DeleteSearchPlan()
        {
            if (fSelectedSearch.IsNew)
            {
                _RemoveSelectedSearchPlan();
            }
            else if (fSelectedSearch.IsRemoved == false)
            {
                fSelectedSearch.Remove();
                _RefreshCommandStates();
            }

            _NotifySearchPlanSelected();
        }

        private bool _CanDeleteSearchPlan()
        {
            return fSelectedSearch != null && fSelectedSearch.IsLoading == false && fSelectedSearch.IsRemoved == false;
        }

        private void _SaveSearchPlan()
        {
            // The event is built before the commit, so it records the removed or modified flags as
            // they were before committing.
            SearchPlanUpdatedEvent evt = _CreateSearchPlanUpdatedEvent(fSelectedSearch);

            fSelectedSearch.Commit(fSearchManager);

            _Save();

            // A committed removal takes the plan out of the list and clears the selection.
            if (fSelectedSearch.IsRemoved)
            {
                _RemoveSelectedSearchPlan();
            }

            _NotifySearchPlanUpdated(evt);
        }

        private bool _CanSaveSearchPlan()
        {
            return fSelectedSearch != null && fSelectedSearch.CanSave;
        }

        private void _SaveAllSearchPlans()
        {
            SearchPlanUpdatedEvent evt = _CreateSearchPlanUpdatedEvent();

            // Plans that are marked removed leave the list once their removal has been committed.
            SearchList.ForEach(s => s.Commit(fSearchManager));

            // ToArray takes a snapshot first, because removing from the collection while
            // enumerating it would throw.
            SearchList.Where(s => s.IsRemoved).ToArray().ForEach(p => SearchList.Remove(p));
            if (fSelectedSearch != null && fSelectedSearch.IsRemoved)
            {
                SelectedSearch = null;
            }

            _Save();

            _NotifySearchPlanUpdated(evt);
        }

        private bool _CanSaveAllSearchPlans()
        {
            // The command is disabled while any plan is loading, and it needs at least one plan
            // that should be saved; an empty list gives false.
            bool anyLoading = SearchList.Any(s => s.IsLoading);
            return anyLoading == false && SearchList.Any(s => s.ShouldSave);
        }

        private void _RevertSearchPlan()
        {
            fSelectedSearch.Rollback();

            // Rolling back can restore the shared flag, which the filter tests, so the view is
            // filtered again.
            _FilterSearchPlans();
            _RefreshCommandStates();
        }

        private bool _CanRevertSearchPlan()
        {
            return fSelectedSearch != null && fSelectedSearch.CanRevert;
        }

        /// <summary>
        /// Every plan is rolled back and the manager is saved, but no update event is published.
        /// </summary>
        private void _RevertAllSearchPlans()
        {
            SearchList.ForEach(s => s.Rollback());

            _Save();
        }

        private bool _CanRevertAllSearchPlans()
        {
            bool anyLoading = SearchList.Any(s => s.IsLoading);
            // The command needs no plan loading and at least one plan that is modified or flagged
            // as removed.
            return anyLoading == false && SearchList.Any(s => s.IsModified || s.IsRemoved);
        }

        #endregion

        #region Helper

        private void _InitializeCommands()
        {
            // This command has no can-execute check, so it is always enabled.
            FilterSearchPlansCommand = new DelegateCommand<object>(_StartFilterSearchPlans);
            RenameSearchCommand = new DelegateCommand(_RenameSearchPlan, _CanRenameSearchPlan);
            CloneSearchCommand = new DelegateCommand(_CloneSearchPlan, _CanCloneSearchPlan);
            DeleteSearchCommand = new DelegateCommand(_DeleteSearchPlan, _CanDeleteSearchPlan);
            SaveSearchCommand = new DelegateCommand(_SaveSearchPlan, _CanSaveSearchPlan);
            SaveAllSearchCommand = new DelegateCommand(_SaveAllSearchPlans, _CanSaveAllSearchPlans);
            RevertSearchCommand = new DelegateCommand(_RevertSearchPlan, _CanRevertSearchPlan);
            RevertAllSearchCommand = new DelegateCommand(_RevertAllSearchPlans, _CanRevertAllSearchPlans);
        }

        private void _SubscribeEvents()
        {
            _PubSub.Subscribe<SearchPlanNameUpdatedEvent>(_OnSearchPlanNameUpdated);
            _PubSub.Subscribe<ProfileUpdatedEvent>(_OnProfileUpdated);
        }

        private void _InitializeSearchList(Func<ISearchPlan, ISearchPlanViewModel> factory)
        {
            // Each saved plan from the manager is mapped to a view model through the supplied
            // factory.
            SearchList = new ObservableCollection<ISearchPlanViewModel>(fSearchManager.SavedPlans.Select(factory));

            ListCollectionView listCollectionView = CollectionViewSource.GetDefaultView(SearchList) as ListCollectionView;

            // If the default view is not a ListCollectionView, the list stays unsorted and
            // unfiltered.
            if (listCollectionView == null)
            {
                return;
            }

            // DeferRefresh makes the view refresh once, on dispose, instead of once for each
            // setting.
            using (listCollectionView.DeferRefresh())
            {
                listCollectionView.CustomSort = new SearchPlanViewModelComparer();
                listCollectionView.Filter = _FilterSearchPlan;
            }
        }

        /// <summary>
        /// Items that are not plans are hidden. Shared shows only shared plans and Private only
        /// unshared ones; None and any other value show all.
        /// </summary>
        private bool _FilterSearchPlan(object item)
        {
            ISearchPlanViewModel searchPlan = item as ISearchPlanViewModel;

            if (searchPlan == null)
            {
                return false;
            }
            switch (fFilterMode)
            {
                case SearchPlanFilterMode.Shared:
                    return searchPlan.SearchMeta.IsShared;

                case SearchPlanFilterMode.Private:
                    return searchPlan.SearchMeta.IsShared == false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Removing first keeps the list free of duplicates when the plan is already there; Remove
        /// does nothing if it is absent.
        /// </summary>
        private void _InsertSearchPlan(ISearchPlanViewModel searchPlan)
        {
            SearchList.Remove(searchPlan);
            SearchList.Add(searchPlan);

            _Sort();
        }

        private void _SelectSearchPlan()
        {
            if (SelectedSearch != null)
            {
                SelectedSearch.Load(_PubSub);
                _RefreshCommandStates();
            }
        }

        /// <summary>
        /// On an empty or fully filtered view the current item is null, so the selection is
        /// cleared.
        /// </summary>
        private void _SelectFirstSearchPlan()
        {
            ListCollectionView listCollectionView = CollectionViewSource.GetDefaultView(SearchList) as ListCollectionView;

            if (listCollectionView == null)
            {
                return;
            }

            listCollectionView.MoveCurrentToFirst();
            SelectedSearch = listCollectionView.CurrentItem as ISearchPlanViewModel;
        }

        private void _RefreshCommandStates()
        {
            _UpdateCommandStates(RenameSearchCommand, DeleteSearchCommand, CloneSearchCommand, SaveSearchCommand, SaveAllSearchCommand, RevertSearchCommand, RevertAllSearchCommand);
        }

        /// <summary>
        /// The selection is cleared around the refresh and then restored. Restoring a non-null plan
        /// counts as a change, so that plan is loaded again and command states are refreshed.
        /// </summary>
        private void _Sort()
        {
            ISearchPlanViewModel selectedSearch = SelectedSearch;
            SelectedSearch = null;

            SearchList.Refresh();

            SelectedSearch = selectedSearch;
        }

        /// <summary>
        /// Refreshing the default view re-applies both the filter and the custom sort.
        /// </summary>
        private void _FilterSearchPlans()
        {
            ICollectionView listCollectionView = CollectionViewSource.GetDefaultView(SearchList);
            listCollectionView.Refresh();
        }

        private void _RemoveSelectedSearchPlan()
        {
            SearchList.Remove(fSelectedSearch);
            SelectedSearch = null;
        }

        /// <summary>
        /// Without a request the list is emptied. Otherwise only plans that the manager finds valid
        /// for the target path are kept, with a snapshot taken before removal.
        /// </summary>
        private void _RemoveNotApplicablePlans()
        {
            if (fRequest == null)
            {
                SearchList.Clear();
                return;
            }

            ISearchPlanViewModel[] notApplicable = SearchList.Where(s => fSearchManager.IsPlanValid(s.Id, fRequest.TargetPath) == false).ToArray();
            notApplicable.ForEach(p => SearchList.Remove(p));
        }

        /// <summary>
        /// Without a plan, every listed plan is collected; with one, only that plan is.
        /// </summary>
        private SearchPlanUpdatedEvent _CreateSearchPlanUpdatedEvent(ISearchPlanViewModel plan = null)
        {
            SearchPlanUpdatedEvent evt = new SearchPlanUpdatedEvent();

            if (plan == null)
            {
                SearchList.ForEach(p => _CollectUpdatedSearchPlan(p, evt));
            }
            else
            {
                _CollectUpdatedSearchPlan(plan, evt);
            }

            return evt;
        }

        /// <summary>
        /// Removal wins over modification. For example, A modified, B removed and C unchanged give
        /// updated A, removed B, and nothing for C.
        /// </summary>
        private static void _CollectUpdatedSearchPlan(ISearchPlanViewModel plan, SearchPlanUpdatedEvent evt)
        {
            if (plan.IsRemoved)
            {
                evt.CollectRemovedPlan(plan.Id);
            }
            else if (plan.IsModified)
            {
                evt.CollectUpdatedPlan(plan.Id);
            }
        }

        private void _Save()
        {
            fSearchManager.Save();
            _FilterSearchPlans();
            _RefreshCommandStates();
        }

        private void _NotifySearchPlanSelected()
        {
            _PubSub.Publish(new SearchPlanSelectedEvent());
        }

        /// <summary>
        /// Nothing is published when the event collected no plans.
        /// </summary>
        private void _NotifySearchPlanUpdated(SearchPlanUpdatedEvent evt)
        {
            if (evt.IsEffective)
            {
                _PubSub.Publish(evt);
            }
        }

        /// <summary>
        /// A silent exit saves without asking only when exactly one plan needs saving and it is the
        /// selected one. With two such plans, the user is prompted even in Silent mode.
        /// </summary>
        private void _TryExit(SearchPlanCommitMode commitMode)
        {
            if (commitMode == SearchPlanCommitMode.Silent && _DoesSelectedSearchNeedSaveOnly())
            {
                _SaveAllSearchPlans();
            }
            else
            {
                _AskForSaveModifiedSearchPlan();
            }
        }

        private bool _DoesSelectedSearchNeedSaveOnly()
        {
            int saveCount = SearchList.Count(s => s.ShouldSave);
            return saveCount == 1 && SelectedSearch != null && SelectedSearch.ShouldSave;
        }

        /// <summary>
        /// The prompt is based on IsModified alone. Cancel leaves all plans as they are, Yes saves
        /// all and No reverts all.
        /// </summary>
        private void _AskForSaveModifiedSearchPlan()
        {
            bool anyModified = SearchList.Any(s => s.IsModified);

            if (anyModified == false)
            {
                return;
            }

            string message = L10NService[NlsKey.UnsavedSearchModifications];
            bool? result = fShellService.YesNoCancelMessageBox(message);

            if (result == null)
            {
                return;
            }

            if (result == true)
            {
                _SaveAllSearchPlans();
            }
            else
            {
                _RevertAllSearchPlans();
            }
        }

        #endregion

        #region Fields

        private readonly IShellService fShellService;

        private readonly ISearchPlanManager fSearchManager;

        /// <summary>
        /// Set by AdjustSearchList and null until then; a null request empties the list.
        /// </summary>
        private ManageSearchPlanRequest fRequest;
        private ISearchPlanViewModel fSelectedSearch;
        private SearchPlanFilterMode fFilterMode;

        #endregion
    }

    /// <summary>
    /// Place new search plan first...
    /// </summary>
    internal sealed class SearchPlanViewModelComparer : IComparer<ISearchPlanViewModel>, IComparer
    {

        /// <summary>
        /// New plans sort before saved ones, and otherwise the order is by name. For example, a new
        /// "Zeta" precedes a saved "Alpha".
        /// </summary>
        public int Compare(ISearchPlanViewModel x, ISearchPlanViewModel y)
        {
            if (x.IsNew && y.IsNew == false)
            {
                return -1;
            }

            if (x.IsNew == false && y.IsNew)
            {
                return 1;
            }

            return x.Name.CompareAsText(y.Name);
        }

        /// <summary>
        /// ListCollectionView.CustomSort calls this non-generic overload, which forwards to the
        /// typed comparison.
        /// </summary>
        int IComparer.Compare(object x, object y)
        {
            return Compare(x as ISearchPlanViewModel, y as ISearchPlanViewModel);
        }
    }
}
