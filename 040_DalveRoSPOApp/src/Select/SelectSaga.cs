/*
 * Drives a selection dialog for CMS entries, documents or folders, and publishes the chosen ids
 * when the user confirms. Each StartWith stores the command and sets up the view with a selection
 * mode and _Select as its callback. For entries it asks for a session, and the SessionConnected
 * and RootWebEntryLoaded handlers then load the root web entry. For documents and folders it asks
 * for a session and queries the work set only if that session is connected, and the first matching
 * WorkSetFetched opens the browser. _Select closes the view and publishes the result that fits the
 * command type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using DalveRo.Kit.Events;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain.Cms;
using DalveRo.Kit.Models;
using DalveRo.Kit.Wpf.Models;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Connector;
using DalveRo.SPO.Domain.Fetch;
using DalveRo.SPO.Domain.Messages;
using DalveRo.SPO.Domain.WorkSet;

namespace DalveRo.SPO.App.Select
{
    /// <summary>
    /// Selecting objects in SPO CMS.
    /// </summary>
    internal sealed class SelectSaga : Saga
    {
        private readonly ISelectView fView;
        /// <summary>
        /// Dynamic localized text object: Title is written and Load is read, so its members are
        /// resolved at runtime.
        /// </summary>
        private readonly dynamic fNls;
        /// <summary>
        /// Makes sure only the first matching WorkSetFetched fills and shows the browser; it is
        /// never reset.
        /// </summary>
        private bool fWorkSetFetched;

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectSaga"/> class.
        /// </summary>
        /// <param name="services">The services.</param>
        /// <param name="view">The view.</param>
        public SelectSaga(IServices services, ISelectView view)
            : base(services)
        {
            var fview = view;
            var fnls = L10N.Create(nameof(Select));
            fView = fview;
            fNls = fnls;
            // Subscribing here puts the handlers in place before any StartWith publishes a
            // request.
            _Subscribe();
        }//ctor

        #region ISaga{Select}

        /// <inheritdoc />
        public void StartWith(SelectEntry cmd)
        {
            // Command must be set first, because the handlers and _Select branch on its runtime
            // type.
            Command = cmd;
            var mode = SelectionMode.Multiple | SelectionMode.Entry;
            // Casting the dynamic fNls to object keeps this call statically bound.
            fView.Initialize((object)fNls, mode, true, _Select);
            // The entry flow does not wait for a connection here; it goes on in the
            // SessionConnected handler.
            PubSub.Publish(new RequestSession(Id, cmd.EntryId));
        }//StartWith

        /// <inheritdoc />
        public void StartWith(SelectDocument cmd)
        {
            Command = cmd;
            var newSession = _RequestSession(cmd.Session, cmd);
            // If the session is null or not connected, the view is not set up and nothing more is
            // published.
            if (newSession?.IsConnected == true)
            {
                fNls.Title = cmd.Title;
                var mode = SelectionMode.Multiple | SelectionMode.Document;
                fView.Initialize((object)fNls, mode, true, _Select);
                // The command travels with the query so the reply can be matched through
                // _FromCommand.
                PubSub.Publish(new QueryWorkSet(cmd, cmd.EntryIdHint));
            }
        }//StartWith

        /// <inheritdoc />
        public void StartWith(SelectFolder cmd)
        {
            Command = cmd;
            var newSession = _RequestSession(cmd.Session, cmd);
            if (newSession?.IsConnected == true)
            {
                fNls.Title = cmd.Title;
                var mode = SelectionMode.Multiple | SelectionMode.Folder;
                fView.Initialize((object)fNls, mode, true, _Select);
                PubSub.Publish(new QueryWorkSet(cmd, cmd.EntryIdHint));
            }
        }//StartWith
        #endregion ISaga{Select}

        #region Implementations

        /// <summary>
        /// Disposes all globally managed resources.
        /// </summary>
        /// <param name="disposing"><c>True</c> if managed resources should be disposed; otherwise, <c>false</c>.</param>
        protected override void _Dispose(bool disposing)
        {
            fView?.Purge();
            base._Dispose(disposing);
        }

        #endregion Implementations

        #region Helpers

        private void _Subscribe()
        {
            PubSub
                .Subscribe<SessionConnected>(_Handle)
                .Subscribe<RootWebEntryLoaded>(_Handle)
                .Subscribe<WorkSetFetched>(_Handle);
        }//_Subscribe

        private void _Handle(SessionConnected e)
        {
            // Events that fail the _FromSelf check belong to another saga and are ignored.
            if (!_FromSelf(e)) return;
            // Only an entry selection goes on from a connection; document and folder commands
            // start their work in StartWith.
            if (Command is SelectEntry cmd)
                _SelectEntry(cmd.WorkSetId, e.Session);
        }//_Handle

        private void _Handle(RootWebEntryLoaded e)
        {
            if (!_FromSelf(e)) return;
            // SiteOnly skips the browser: the root id is selected at once, which closes the view
            // and publishes one LiftAsEntry for the root.
            if (Command is SelectEntry cmd && cmd.SiteOnly)
            {
                _Select(new CmsId[] { e.Root.Id });
                return;
            }
            fView.Dispatch(e);
            fView.ShowBrowserPage();
        }//_Handle

        private void _Handle(WorkSetFetched e)
        {
            // Repeated or foreign work set replies are dropped.
            if (!_FromCommand(e) || fWorkSetFetched) return;
            fWorkSetFetched = true;
            _SelectDocument(e);
        }//_Handle

        private void _Select(IEnumerable<CmsId> cids)
        {
            // The view is closed before any result is published.
            fView.Close();
            switch (Command)
            {
                case SelectEntry src:
                    // One LiftAsEntry per selected id, each carrying the command's WorkSetId; an
                    // empty selection publishes nothing.
                    cids.ForEach((cid) => _Notify(cid, src));
                    break;
                case SelectDocument _:
                    // Only the first id is kept; an empty selection yields the default CmsId
                    // value.
                    PubSub.Publish(new SelectDone(Command, cids.FirstOrDefault()));
                    break;
                case SelectFolder src:
                    // A folder result also copies Session and EntryIdHint from the command into
                    // SelectDone.
                    PubSub.Publish(new SelectDone(Command, cids.FirstOrDefault())
                    { Session = src.Session, EntryIdHint = src.EntryIdHint });
                    break;
            }
        }//_Select

        private void _Notify(CmsId cid, SelectEntry src)
        {
            PubSub.Publish(new LiftAsEntry(src, cid, src.WorkSetId));
        }//_Notify

        private void _SelectEntry(string worksetId, ISession session)
        {
            // The progress page is shown first and Display is called after the fetch request, so
            // the window opens on progress while the root loads.
            fView.ShowProgressPage(fNls.Load);
            PubSub.Publish(new FetchRootWebEntry(Id, worksetId, session));
            fView.Display();
        }//_SelectEntry

        private void _SelectDocument(WorkSetFetched e)
        {
            // Same steps as the root-entry path, plus Display, since this path never showed the
            // window before.
            fView.Dispatch(e);
            fView.ShowBrowserPage();
            fView.Display();
        }//_SelectDocument

        #endregion Helpers
    }//SelectSaga
}//DalveRo.SPO.App.Select
