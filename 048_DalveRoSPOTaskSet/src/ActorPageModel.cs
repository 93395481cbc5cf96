/*
 * Runs one search at a time for a page and switches its displayed content between a progress page
 * and a results page. Start publishes an ExecuteSearch request carrying the current id, package,
 * session and cancellation source, and the SearchDone or SearchFailed messages that come back are
 * handled only when their OriginalSource matches that id. The filter and summary menu actions save
 * the user's choice in TaskSetInput before passing it to the results page, and construction
 * replays the saved choices. Initialize must supply a package and session before Start has any
 * effect, and a PurgeWorkSet message clears both again.
 */
using System;
using System.Threading;
using System.IO;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Autofac;
using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Kit.Wpf;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Fetch;
using DalveRo.SPO.Domain.Search;
using DalveRo.SPO.Domain.TaskSet;
using DalveRo.SPO.Domain.UserData;
using DalveRo.SPO.Domain.WorkSet;
using DalveRo.SPO.View;
using DalveRo.Kit.Wpf.Widgets;

namespace DalveRo.SPO.TaskSet
{
    internal sealed class ActorPageModel
        : BindableBase, IPurgeable
    {
        /// <summary>
        /// Tag sent with each ExecuteSearch and compared in FromMe; _UpdateId regenerates it on
        /// every Start.
        /// </summary>
        private string fId = "ActorPageModel".Id();
        private IPubSub fPubSub;
        private TaskSetInput fInput;
        private ProgressPageModel fProgressPage;
        private ResultsPageModel fResultsPage;
        private object fContentPage;

        private SearchPackage fPackage;
        private ISession fSession;
        /// <summary>
        /// Null when no search is running; Renew and the PurgeWorkSet handler create a new source,
        /// and Stop cancels, disposes and clears it.
        /// </summary>
        private CancellationTokenSource fCts;

        public ActorPageModel(IPubSub pubsub, IUserData userdata, ProgressPageModel progressPage, ResultsPageModel resultsPage, INls nls)
        {
            fPubSub = pubsub;
            fInput = userdata.TaskSetInput;
            fProgressPage = progressPage;
            fResultsPage = resultsPage;
            Nls = nls.Create("TaskSet");
            _Subscribe();
            _Initialize();
        }

        /// <summary>
        /// Stops any running search before purging the pub/sub and both child pages, so the
        /// published token is cancelled first.
        /// </summary>
        public void Purge()
        {
            Stop();
            fPubSub?.Purge();
            fProgressPage?.Purge();
            fResultsPage?.Purge();
            this.Nullify();
        }

        public string Name { get; set; }
        public dynamic Nls { get; }

        public object ContentPage
        {
            get => fContentPage;
            set
            {
                if (SetProperty(ref fContentPage, value))
                {
                    OnPropertyChanged(() => ContentPage);
                }
            }
        }

        public string ResultsStatus { get; private set; }
        public MenuItemCollection FilterActions { get; private set; }
        public MenuItemCollection SummaryActions { get; private set; }

        public ICommand OpenFilterActionsCommand => new DelegateCommand(() => {});
        public ICommand OpenSummaryActionsCommand => new DelegateCommand(() => {});
        public ICommand ClearSortCommand => new DelegateCommand(_ClearSort);

        /// <summary>
        /// Compares the message's OriginalSource with the current fId, so messages tagged with an
        /// id replaced by a later Start are rejected.
        /// </summary>
        public bool FromMe(Message src)
        {
            return fId == src.OriginalSource;
        }

        /// <summary>
        /// Only stores the values; Start stays a no-op until both are non-null (see Loaded).
        /// </summary>
        public void Initialize(StartSearchTask cmd)
        {
            fPackage = cmd.Package;
            fSession = cmd.Session;
        }

        public void Start(IPublisher publisher)
        {
            _Start(publisher);
        }

        /// <summary>
        /// Clears any previous search and loads the results page with a null result, then gives the
        /// next search its own cancellation source.
        /// </summary>
        public void Renew()
        {
            Stop();
            _ShowResultsPage(null);
            fCts = new CancellationTokenSource();
        }

        public void Cancel()
        {
            Stop();
        }

        /// <summary>
        /// Cancel runs before Dispose so that holders of the token see the cancellation. Setting
        /// the field to null makes a second call do nothing.
        /// </summary>
        public void Stop()
        {
            if (fCts != null)
            {
                fCts.Cancel();
                fCts.Dispose();
            }
            fCts = null;
        }

        /// <summary>
        /// The progress page is set up before _UpdateState, which goes through the menu handlers
        /// and so touches the results page and fInput.
        /// </summary>
        private void _Initialize()
        {
            _InitializeActions();
            _InitializeProgressPage();
            _UpdateState();
        }

        private void _InitializeActions()
        {
            _InitializeFilterActions();
            _InitializeSummaryActions();
            _UpdateStatus(0);
        }

        private void _InitializeFilterActions()
        {
            FilterActions = new MenuItemCollection
            {
                new MenuItemViewModel(string.Empty, new DelegateCommand(_ShowFilters)) { Name = Nls.ShowFilters },
                new MenuItemViewModel(string.Empty, new DelegateCommand(_HideFilters)) { Name = Nls.HideFilters },
                new MenuItemViewModel(string.Empty, new DelegateCommand(_ClearFilters)) { Name = Nls.ClearFilters }
            };
            FilterActions.Enable();
        }

        private void _InitializeSummaryActions()
        {
            SummaryActions = new MenuItemCollection
            {
                new MenuItemViewModel(string.Empty, new DelegateCommand(_ShowSummary)) { Name = Nls.ShowSummary },
                new MenuItemViewModel(string.Empty, new DelegateCommand(_HideSummary)) { Name = Nls.HideSummary },
                new MenuItemViewModel(string.Empty, new DelegateCommand(_ShowActiveSummary)) { Name = Nls.ShowActiveSummary }
            };
            SummaryActions.Enable();
        }

        private void _InitializeProgressPage()
        {
            // The progress page calls _CancelSearch when the user cancels, and the results page
            // shares the same localized strings.
            fProgressPage.Initialize(Nls, (Action) _CancelSearch);
            fResultsPage.Nls = Nls;
        }

        private void _Subscribe()
        {
            fPubSub
                .Subscribe<SearchDone>(_Handle)
                .Subscribe<SearchFailed>(_Handle)
                .Subscribe<ObjectsUpdated>(_Handle)
                .Subscribe<PurgeWorkSet>(_Handle);
        }

        /// <summary>
        /// Stop runs before the results are loaded, so the token source is already cancelled and
        /// disposed when the results page gets them; the status shows e.Result.HowMany.
        /// </summary>
        private void _Handle(SearchDone e)
        {
            if (!FromMe(e)) return;
            Stop();
            _ShowResultsPage(e.Result);
            _UpdateStatus(e.Result.HowMany);
        }

        /// <summary>
        /// Leaves the progress page up with the errors listed and empties the results page, so the
        /// status count drops to 0.
        /// </summary>
        private void _Handle(SearchFailed e)
        {
            if (!FromMe(e)) return;
            Stop();
            _ShowErrors(e.Errors);
            fResultsPage.Reset();
            _UpdateStatus(0);
        }

        /// <summary>
        /// Not filtered by FromMe, so object updates from any source are synced into the results
        /// page.
        /// </summary>
        private void _Handle(ObjectsUpdated e)
        {
            fResultsPage.Sync(e.SyncResult);
        }

        /// <summary>
        /// Not filtered by FromMe. Clearing the package and session makes Loaded false, so later
        /// Starts do nothing until Initialize runs again.
        /// </summary>
        private void _Handle(PurgeWorkSet e)
        {
            Stop();
            fCts = new CancellationTokenSource();
            fResultsPage.Reset();
            ContentPage = fResultsPage;
            fPackage = null;
            fSession = null;
            Memory.Collect();
        }

        private void _ShowFilters()
        {
            fInput.ResultsFilterVisible = true;
            fResultsPage.ShowFilters();
        }

        private void _HideFilters()
        {
            fInput.ResultsFilterVisible = false;
            fResultsPage.HideFilters();
        }

        private void _ApplyFilters()
        {
            fResultsPage.ApplyFilters();
        }

        private void _ClearFilters()
        {
            fResultsPage.ClearFilters();
        }

        private void _ClearSort()
        {
            fResultsPage.ClearSort();
        }

        private void _ShowSummary()
        {
            fInput.ResultsSummaryMode = ResultsSummaryMode.Anchored;
            fResultsPage.ShowSummary();
        }

        private void _HideSummary()
        {
            fInput.ResultsSummaryMode = ResultsSummaryMode.None;
            fResultsPage.HideSummary();
        }

        private void _ShowActiveSummary()
        {
            fInput.ResultsSummaryMode = ResultsSummaryMode.Active;
            fResultsPage.ShowActiveSummary();
        }

        /// <summary>
        /// Keeps the progress page visible with the cancelled message and turns off its cancel
        /// option, so it cannot be cancelled twice.
        /// </summary>
        private void _CancelSearch()
        {
            Cancel();
            _ShowProgressPage(Nls.SearchCancelled, cancellable: false);
            fResultsPage.Reset();
        }

        private void _UpdateId()
        {
            fId = "ActorPageModel".Id();
        }

        /// <summary>
        /// The order matters: Renew creates fCts before it is published, and _UpdateId changes fId
        /// before the request goes out, so replies to the earlier id fail FromMe.
        /// </summary>
        private void _Start(IPublisher publisher)
        {
            if (!Loaded) return;
            
            Renew();
            _UpdateId();
            _ShowProgressPage(Nls.Searching, cancellable: true);
            publisher.Publish(new ExecuteSearch(fId, fPackage, fSession, fCts));
            fResultsPage.Reset();
        }

        /// <summary>
        /// Cancellable is set before Reset, and the page is then made the visible content.
        /// </summary>
        private void _ShowProgressPage(string msg, bool cancellable)
        {
            fProgressPage.Cancellable = cancellable;
            fProgressPage.Reset(msg);
            ContentPage = fProgressPage;
            Memory.Collect();
        }

        /// <summary>
        /// Errors are added without resetting the page, so they appear after whatever the page
        /// already shows.
        /// </summary>
        private void _ShowErrors(IEnumerable<Exception> errors)
        {
            fProgressPage.Cancellable = false;
            ContentPage = fProgressPage;
            errors.ForEach(err => fProgressPage.AddError(err.Message));
            Memory.Collect();
        }


        private void _PostMessage(string msg)
        {
            fProgressPage.Add(msg);
        }

        private void _ShowResultsPage(ISearchResult result)
        {
            fResultsPage.Load(result, fSession);
            ContentPage = fResultsPage;
            Memory.Collect();
        }

        /// <summary>
        /// Nls.ResultsStatus is used as a format string. With a format such as "{0} results" and
        /// howMany 12, the status reads "12 results". The change is raised by name because the
        /// setter is private and raises nothing.
        /// </summary>
        private void _UpdateStatus(int howMany)
        {
            ResultsStatus = string.Format((string) Nls.ResultsStatus, howMany);
            OnPropertyChanged(nameof(ResultsStatus));
        }

        /// <summary>
        /// Replays the saved choices through the same handlers the menus use, so each one writes
        /// its value back to fInput unchanged. A ResultsSummaryMode outside the three listed cases
        /// leaves the summary untouched.
        /// </summary>
        private void _UpdateState()
        {
            if (fInput.ResultsFilterVisible) _ShowFilters(); else _HideFilters();
            switch (fInput.ResultsSummaryMode)
            {
                case ResultsSummaryMode.None:
                    _HideSummary();
                    break;
                case ResultsSummaryMode.Anchored:
                    _ShowSummary();
                    break;
                case ResultsSummaryMode.Active:
                    _ShowActiveSummary();
                    break;
            }
        }

        /// <summary>
        /// True only after Initialize has stored both a package and a session and no PurgeWorkSet
        /// has cleared them since.
        /// </summary>
        private bool Loaded => fPackage != null && fSession != null;
    }
}
