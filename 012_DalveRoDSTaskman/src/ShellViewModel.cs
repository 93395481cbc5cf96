using System;
using DalveRo.DS.Common;
using DalveRo.DS.Taskman.Commands;
using DalveRo.DS.Common.Packages;
using DalveRo.DS.Common.Models;
using DalveRo.DS.Common.Commands;
using DalveRo.DS.Common.Events;
using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Kit.Wpf.Mvvm;
using System.Threading;

namespace DalveRo.DS.Taskman
{
    /// <summary>
    /// The ShellViewModel
    /// </summary>
    internal sealed class ShellViewModel : BindableBase, IDisposable
    {
        /// <summary>
        /// Initializes an instance of the ShellViewModel class.
        /// </summary>
        /// <param name="pubsub">The event manager</param>
        /// <param name="nls">The localization holder.</param>
        /// <param name="factory"></param>
        /// <param name="progressPage"></param>
        /// <param name="resultsPage"></param>
        public ShellViewModel(IPubSub pubsub, INls nls, ViewFactory factory, IView<ProgressPageModel> progressPage, IView<ResultsPageModel> resultsPage)
        {
            fPubSub = pubsub;
            fNls = nls;
            fFactory = factory;
            fProgressPage = progressPage;
            fResultsPage = resultsPage;
            _Subscribe();
            _Initialize();
        }

        #region Disposable

        /// <summary>
        /// Releases the resources consumed by this instance.
        /// </summary>
        public void Dispose()
        {
            // Cancels and disposes any in-flight search first so its token stops being honoured by
            // the connector.
            _StopSearch();
            if (fPubSub != null) { fPubSub.Purge(); fPubSub = null; }
            fNls = null;
            fFactory = null;
            fProgressPage = null;
            // Purge runs through the accessor before the field is cleared; clearing first would
            // make the accessor dereference null.
            if (fResultsPage != null) { _ResultsPageModel.Purge(); fResultsPage = null; }
            fCurrentPage = null;
            fSearchPackage = null;
        }

        #endregion
        #region ViewModel

        /// <summary>
        /// Gets the content page bound to the "content" region.
        /// </summary>
        public object ContentPage
        {
            get { return fCurrentPage; }
            set
            {
                if (SetProperty(ref fCurrentPage, value))
                {
                    OnPropertyChanged(() => ContentPage);
                }
            }
        }

        #endregion
        #region Events

        /// <summary>
        /// Handles the corresponding event published by the connector.
        /// </summary>
        /// <param name="e"></param>
        private void _Handle(ConnectorConfigured e)
        {
            _ResultsPageModel.Initialize(e.TaskmanSearchResultFields);
        }

        #endregion
        #region Commands

        /// <summary>
        /// Handles the corresponding command published by this or another DS.
        /// </summary>
        /// <param name="cmd"></param>
        private void _Handle(RequestAdvSearch cmd)
        {
            // Any running search is cancelled and a fresh token source created before the package
            // is recorded, so a late result or failure from the previous search no longer matches
            // the stored trigger.
            _StartSearch();
            var pkg = cmd.Package;
            fSearchPackage = pkg;
            fPubSub.Publish(new ExecuteAdvSearch(pkg, fCts));
        }

        /// <summary>
        /// Handles the corresponding command published by this or another DS.
        /// </summary>
        /// <param name="cmd"></param>
        private void _Handle(RequestSavedSearch cmd)
        {
            _StartSearch();
            var pkg = cmd.Package;
            fSearchPackage = pkg;
            fPubSub.Publish(new ExecuteSavedSearch(pkg, fCts));
        }

        /// <summary>
        /// Handles the corresponding command published by this or another DS.
        /// </summary>
        /// <param name="cmd"></param>
        private void _Handle(RefreshResults cmd)
        {
            _StartSearch();
            // The stored package is typed as object; dynamic dispatch selects the matching command
            // constructor. When no search has run yet, or after a reset, neither branch matches,
            // and the panel stays on the searching message with no command published.
            dynamic package = fSearchPackage;
            if (package is AdvSearchPackage)
            {
                // The new token source from _StartSearch is passed, not the one from the original
                // request, so cancelling now targets the refresh.
                fPubSub.Publish(new ExecuteAdvSearch(package, fCts));
            }
            else if (package is SavedSearchPackage)
            {
                fPubSub.Publish(new ExecuteSavedSearch(package, fCts));
            }
        }

        #endregion
        #region Events (Cont)

        /// <summary>
        /// Handles the corresponding event published by the connector.
        /// </summary>
        /// <param name="e"></param>
        private void _Handle(QueryExecuted e)
        {
            // Results are applied only when the event's trigger equals the trigger of the package
            // last requested; events from superseded searches fall through. The null-conditional
            // makes the comparison against null when no package is stored, for example after a
            // reset.
            if (e.Trigger == ((dynamic)fSearchPackage)?.Trigger)
            {
                _StopSearch();
                _ResultsPageModel.Handle(e);
                _ShowResultsPage();
            }
        }

        /// <summary>
        /// Handles the corresponding event published by the connector.
        /// </summary>
        /// <param name="e"></param>
        private void _Handle(QueryFailed e)
        {
            // Same trigger filter as for results, so a failure of an older search cannot replace
            // the progress text of the current one.
            if (e.Trigger == ((dynamic)fSearchPackage)?.Trigger)
            {
                _StopSearch();
                _ShowProgressPage(e.Message);
            }
        }

        /// <summary>
        /// Handles the corresponding event published by the connector.
        /// </summary>
        /// <param name="e"></param>
        private void _Handle(ObjectsChanged e)
        {
            // Both documents and virtual document maps are synced, so listed items stay in step
            // with changes made elsewhere regardless of the panel being shown.
            _ResultsPageModel.Sync(e.UpdatedDocs);
            _ResultsPageModel.Sync(e.UpdatedVdms);
        }

        #endregion
        #region Commands (Cont)

        /// <summary>
        /// Handles the corresponding command published by this or another DS.
        /// </summary>
        /// <param name="cmd"></param>
        private void _Handle(ResetApp cmd)
        {
            _StopSearch();
            // Reset is skipped once Dispose has cleared the results view.
            if (fResultsPage != null)
            {
                _ResultsPageModel.Reset();
            }
            fSearchPackage = null;
        }

        #endregion
        #region State

        /// <summary>
        /// Handles a selection change in the results panel.
        /// </summary>
        /// <param name="sel"></param>
        private void _Select(Selection sel)
        { }

        #endregion
        #region Accessors

        /// <summary>
        /// Gets the progress panel view model.
        /// </summary>
        private ProgressPageModel _ProgressPageModel
        {
            get { return fProgressPage.ViewModel; }
        }

        /// <summary>
        /// Gets the results panel view model.
        /// </summary>
        private ResultsPageModel _ResultsPageModel
        {
            get { return fResultsPage.ViewModel; }
        }

        #endregion
        #region Logic

        /// <summary>
        /// Performs the module subscribtions.
        /// </summary>
        private void _Subscribe()
        {
            fPubSub
                .Subscribe<ConnectorConfigured>(_Handle)
                .Subscribe<RequestAdvSearch>(_Handle)
                .Subscribe<RequestSavedSearch>(_Handle)
                .Subscribe<RefreshResults>(_Handle)
                .Subscribe<QueryExecuted>(_Handle)
                .Subscribe<QueryFailed>(_Handle)
                .Subscribe<ObjectsChanged>(_Handle)
                .Subscribe<ResetApp>(_Handle);
        }

        /// <summary>
        /// Performs the components initialization.
        /// </summary>
        private void _Initialize()
        {
            // The label is resolved once at initialization through the Taskman_ prefix used by _T.
            var name = new Closure<string>(_T("Cancel"));
            _ProgressPageModel.Initialize(name, _CancelSearch);
            _ResultsPageModel.Initialize(fId, _Select);
            // Starts on an empty progress page until the first search is requested.
            _ShowProgressPage(string.Empty);
        }

        /// <summary>
        /// Resets and shows the progress panel.
        /// </summary>
        /// <param name="msg"></param>
        private void _ShowProgressPage(string msg)
        {
            _ProgressPageModel.Reset(msg);
            ContentPage = fProgressPage;
            // A collection is requested after every page switch, since the previous page's content
            // may hold large result sets.
            Memory.Collect();
        }

        /// <summary>
        /// Shows the results panel.
        /// </summary>
        private void _ShowResultsPage()
        {
            ContentPage = fResultsPage;
            Memory.Collect();
        }

        /// <summary>
        /// Resolves a localized string.
        /// </summary>
        /// <param name="name">The ID of the string.</param>
        /// <returns></returns>
        private string _T(string name)
        {
            return fNls["Taskman_" + name];
        }

        /// <summary>
        /// Starts a search.
        /// </summary>
        private void _StartSearch()
        {
            _RenewSearch();
            _ShowProgressPage(_T("Searching"));
        }

        /// <summary>
        /// Cancels a search.
        /// </summary>
        private void _CancelSearch()
        {
            // Also used as the progress page's cancel action; the stored package stays, so a later
            // refresh reruns the same search.
            _StopSearch();
            _ShowProgressPage(_T("SearchCancelled"));
        }

        /// <summary>
        /// Stops any current search and starts a new one.
        /// </summary>
        private void _RenewSearch()
        {
            _StopSearch();
            fCts = new CancellationTokenSource();
        }

        /// <summary>
        /// Stops any current search.
        /// </summary>
        private void _StopSearch()
        {
            // Cancel precedes Dispose so listeners holding the token observe cancellation; setting
            // the field to null lets a repeated call, from Dispose after ResetApp for example, do
            // nothing.
            if (fCts != null)
            {
                fCts.Cancel();
                fCts.Dispose();
            }
            fCts = null;
        }

        #endregion

        #region Fields

        /// <summary>
        /// A unique id per instance, for example Taskman_ followed by a new GUID, passed to the
        /// results panel so that several panels do not collide.
        /// </summary>
        private string fId = "Taskman_" + Guid.NewGuid();
        private IPubSub fPubSub;
        private INls fNls;
        private ViewFactory fFactory;
        private IView<ProgressPageModel> fProgressPage;
        private IView<ResultsPageModel> fResultsPage;
        private object fCurrentPage;
        private object fSearchPackage;
        private CancellationTokenSource fCts;

        #endregion
    }
}
