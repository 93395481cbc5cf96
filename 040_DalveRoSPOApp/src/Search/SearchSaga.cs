using System;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Connector;
using DalveRo.SPO.Domain.Messages;
using DalveRo.SPO.Domain.Metadata;
using DalveRo.SPO.Domain.Search;
using DalveRo.SPO.Domain.WorkSet;

namespace DalveRo.SPO.App.Search
{
    /// <summary>
    /// Search workflow saga.
    /// </summary>
    internal sealed class SearchSaga: Saga
    {
        #region ctors

        public SearchSaga(IServices services, ISearchView view): base(services)
        {
            object nls;

            fView= view;
            nls= L10N.Create("Search");
            fNls= nls;

            _Subscribe();
        }

        #endregion

        #region Saga

        /// <summary>
        /// Disposes the non-disposed unmanaged resources of current saga instance.
        /// </summary>
        /// <param name="disposing">Indicating disposing process.</param>
        protected override void _Dispose(Boolean disposing)
        {
            // A running search is cancelled first so no result arrives at a purged view.
            _StopSearch();
            fView?.Purge();
            base._Dispose(disposing);
        }

        #endregion

        #region Command interface

        /// <summary>
        /// Starts a search with given command.
        /// </summary>
        /// <param name="cmd">Command to start.</param>
        public void StartWith(StartSearch cmd)
        {
            Boolean exploring;
            String listId, listUrl;
            ISession session;
            SearchPackage pkg;

            // Nothing is shown when no connected session is available; the command is then dropped
            // without a view.
            session= _RequestSession(cmd.Session, cmd);
            if((session!= null)&& session.IsConnected)
            {
                Command= cmd;
                listId= cmd.ListId;
                listUrl= cmd.ListUrl;
                fListId= listId;
                fListUrl= listUrl;
                exploring= cmd.Exploring;
                fExploring= exploring;
                // The three requests are published before the view is displayed; their replies
                // fill the view through the subscribed handlers.
                PubSub.Publish(new FetchQueryData(cmd, cmd.ListId)).
                    Publish(new QueryWorkSet(cmd, cmd.EntryIdHint)).
                    Publish(new FetchListFields(cmd, cmd.WebUrl, cmd.ListId, session));

                pkg= new SearchPackage();
                // Outside explore mode the search is not run here: the task is attached to the
                // command as pending work, and the dialog only closes when the user starts it.
                if(!exploring)
                {
                    // Command was assigned just above, so the task carries the same command that
                    // this saga correlates its events with.
                    cmd.PendingMessage= new StartSearchTask(Command, pkg, session);
                }
                _Display(cmd.Container, cmd.PlanName, session, pkg, cmd.SearchInput);
            }
        }

        #endregion

        #region Feedbacks

        /// <summary>
        /// Query data is fetched.
        /// </summary>
        /// <param name="e">Event.</param>
        private void _Handle(QueryDataFetched e)
        {
            fView.Initialize(e.Plans, e.CommonFields, e.ListFields);
        }

        /// <summary>
        /// Work Set is fetched.
        /// </summary>
        /// <param name="e">Event.</param>
        private void _Handle(WorkSetFetched e)
        {
            // Only events raised for the current command count, and only the first work set is
            // applied, so a later or foreign reply cannot reset what the view already shows.
            if(!_FromCommand(e)|| fWorkSetFetched)
            {
                return;
            }

            fWorkSetFetched= true;
            fView.Initialize(e);
        }

        /// <summary>
        /// List fields are fetched.
        /// </summary>
        /// <param name="e">Event.</param>
        private void _Handle(ListFieldsFetched e)
        {
            fView.Initialize(e.ListId, e.Fields);
        }

        /// <summary>
        /// Message is posted.
        /// </summary>
        /// <param name="e">Event.</param>
        private void _Handle(MessagePosted e)
        {
            fView.UpdateProgress(e.Message, e.Type);
        }

        /// <summary>
        /// Search is done.
        /// </summary>
        /// <param name="e">Event.</param>
        private void _Handle(SearchDone e)
        {
            // A search id is replaced on every explore, so results from a cancelled or earlier
            // search carry a stale id and are dropped here.
            if(e.OriginalSource!= fSearchId)
            {
                return;
            }

            _StopSearch();
            fView.ShowResultsPage(e.Result);
        }

        /// <summary>
        /// Search is failed.
        /// </summary>
        /// <param name="e">Event.</param>
        private void _Handle(SearchFailed e)
        {
            // Failures of a superseded search are ignored for the same reason as stale results.
            if(e.OriginalSource!= fSearchId)
            {
                return;
            }

            _StopSearch();
            // The view is left in a closable state before the errors are listed, so the user can
            // dismiss the dialog after reading them.
            fView.UpdateState(String.Empty, _Close);
            e.Errors.ForEach(err=> fView.UpdateProgress(err.Message, Kit.Models.TextType.Error));
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Subscribes needed events.
        /// </summary>
        private void _Subscribe()
        {
            PubSub.Subscribe<QueryDataFetched>(_Handle).
                Subscribe<WorkSetFetched>(_Handle).
                Subscribe<ListFieldsFetched>(_Handle).
                Subscribe<MessagePosted>(_Handle).
                Subscribe<SearchDone>(_Handle).
                Subscribe<SearchFailed>(_Handle);
        }

        /// <summary>
        /// Saves given search plan.
        /// </summary>
        /// <param name="plan">Plan to save.</param>
        /// <param name="filepath">File path to save plan.</param>
        private void _SavePlan(QueryPlan plan, String filepath)
        {
            // New plans get the list of the running command so they can be reopened against it;
            // existing plans keep their stored list.
            if(plan.IsNew)
            {
                plan.ListId= fListId;
                plan.ListUrl= fListUrl;
            }
            PubSub.Publish(new SaveQueryPlan(Command, plan, filepath));
        }

        /// <summary>
        /// Starts searching.
        /// </summary>
        /// <param name="session">Session.</param>
        /// <param name="pkg">Operation package.</param>
        private void _StartSearch(ISession session, SearchPackage pkg)
        {
            // Explore mode searches inside the dialog; otherwise closing hands control back to the
            // pending task set in StartWith.
            if(fExploring)
            {
                _StartExplore(session, pkg);
            }
            else
            {
                _Close();
            }
        }

        /// <summary>
        /// Starts exploring.
        /// </summary>
        /// <param name="session">Session.</param>
        /// <param name="pkg">Operation package.</param>
        private void _StartExplore(ISession session, SearchPackage pkg)
        {
            // The id must change before ExecuteSearch is published, otherwise replies from the
            // previous search would still match.
            _UpdateId();
            // Any running search should have been stopped already; this saga keeps at most one
            // token source at a time.
            fCts= new System.Threading.CancellationTokenSource();
            fView.ShowProgressPage(fNls.Searching, new Action(_CancelSearch));
            PubSub.Publish(new ExecuteSearch(fSearchId, pkg, session, fCts));
        }

        /// <summary>
        /// Cancels searching.
        /// </summary>
        private void _CancelSearch()
        {
            // Cancelling returns to the query page so the user can edit and retry instead of
            // closing the dialog.
            _StopSearch();
            fView.ShowQueryPage();
        }

        /// <summary>
        /// Displays search view.
        /// </summary>
        /// <param name="source">Source object where search request comes from.</param>
        /// <param name="planName">Search plan name.</param>
        /// <param name="session">Session.</param>
        /// <param name="pkg">Operation package.</param>
        /// <param name="input">Input search condition.</param>
        private void _Display(ICmsObject source, String planName, ISession session, SearchPackage pkg, SearchInput input)
        {
            fView.Initialize(source, planName, pkg, fExploring);
            // The session and package are captured here, so every later start in this dialog
            // reuses them.
            fView.Initialize(_SavePlan, ()=> _StartSearch(session, pkg), _Close);
            fView.InitializeResultsPage(_SelectResult, _Close, input);
            fView.ShowQueryPage();
            fView.Display();
        }

        /// <summary>
        /// Closes the view.
        /// </summary>
        private void _Close()
        {
            fView.Close();
        }

        /// <summary>
        /// Stops search if it's stared.
        /// </summary>
        private void _StopSearch()
        {
            // Cancel comes before Dispose, because a disposed source cannot be cancelled; clearing
            // the field makes repeated calls harmless.
            if(fCts!= null)
            {
                fCts.Cancel();
                fCts.Dispose();
            }
            fCts= null;
        }

        /// <summary>
        /// Updates search identifier.
        /// </summary>
        private void _UpdateId()
        {
            fSearchId= nameof(SearchSaga).Id();
        }

        /// <summary>
        /// Selects result item.
        /// </summary>
        /// <param name="cid">CMS identifier of given result item.</param>
        private void _SelectResult(CmsId cid)
        {
            // The view closes before SelectDone is published, so handlers of the selection never
            // see the dialog still open.
            _Close();
            PubSub.Publish(new SelectDone(Command, cid));
        }

        #endregion

        #region Fields

        private ISearchView fView;
        private dynamic fNls;
        private String fListId, fListUrl;
        private Boolean fWorkSetFetched;
        private String fSearchId;
        private Boolean fExploring;
        private System.Threading.CancellationTokenSource fCts;

        #endregion
    }
}
