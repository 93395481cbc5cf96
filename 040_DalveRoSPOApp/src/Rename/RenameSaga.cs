/*
 * Runs the rename workflow: it requests a session, shows the rename view with the package's
 * current name, and on confirmation writes the new name into the package and starts the rename
 * process on that session. Subscriptions made at construction route posted messages to the view's
 * progress and the rename-done event into completion handling. On completion with data, it
 * publishes cache updates and refreshed object data, plus a container invalidation for folders,
 * and the base done handling always runs afterwards.
 */
using System;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Fetch;
using DalveRo.SPO.Domain.Messages;
using DalveRo.SPO.Domain.Move;
using DalveRo.SPO.Domain.Rename;

namespace DalveRo.SPO.App.Rename
{
    /// <summary>
    /// Rename workflow saga.
    /// </summary>
    internal sealed class RenameSaga: Saga
    {
        #region ctors

        public RenameSaga(IServices services, IRenameView view, IRename rename): base(services)
        {
            object nls;

            fView= view;
            fRename= rename;
            nls= L10N.Create("Rename");
            fNls= nls;

            // Subscribing here means the handlers are live as soon as the saga exists, before
            // StartWith is called.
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
            // The null-conditional calls skip a view or rename service that was never assigned,
            // and base disposal still runs.
            fView?.Purge();
            fRename?.Purge();
            base._Dispose(disposing);
        }

        #endregion

        #region Command interface

        /// <summary>
        /// Starts a rename process with given command arguments.
        /// </summary>
        /// <param name="cmd">Command.</param>
        public void StartWith(Domain.Rename.Rename cmd)
        {
            ISession newSession;

            newSession= _RequestSession(cmd.Session, cmd);
            // A null session makes the expression false, so nothing is shown and Command stays
            // unset.
            if(newSession?.IsConnected?? false)
            {
                Command= cmd;
                // The confirm callback captures cmd and newSession, so the process uses the
                // session resolved here, while Command is read only when the user confirms.
                fView.Initialize(((OperationPackage)cmd.Package).Name, newName=>
                {
                    cmd.Package.NewName= newName;
                    fRename.StartProcess(Command, cmd.Package, newSession);
                }, ()=> fView.Close());
                fView.Display();
            }
        }

        #endregion

        #region Feedbacks

        /// <summary>
        /// Message is posted.
        /// </summary>
        /// <param name="e">Event.</param>
        private void _Handle(MessagePosted e)
        {
            fView.UpdateProgress(e.Message, e.Type);
        }

        /// <summary>
        /// Rename is done.
        /// </summary>
        /// <param name="e">Event.</param>
        private void _Handle(RenameDone e)
        {
            _Done(e);
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Method to handle the done event.
        /// </summary>
        /// <param name="e">Event.</param>
        private void _Done(RenameDone e)
        {
            try
            {
                // Without data, no updates are published, but the finally block still runs the
                // shared done handling, even if an update throws.
                if(e.Data!= null)
                {
                    _UpdateCache(e);
                    _UpdateDepot(e);
                }
            }
            finally
            {
                _Handle(e, fView, fNls);
            }
        }

        /// <summary>
        /// Updates the view cache.
        /// </summary>
        /// <param name="e">Event.</param>
        private void _UpdateCache(RenameDone e)
        {
            // fNls is dynamic, so the cast to String fixes the argument type for the
            // UpdateProgress call.
            fView.UpdateProgress((String)fNls.UpdateCache, Kit.Models.TextType.Info);
            if(e.IsFolder)
            {
                // Folders publish the old and new relative URLs with the site, while files publish
                // only the event data.
                PubSub.Publish(new ServerRelativeUrlUpdated(e, e.OldRelUrl, e.NewRelUrl, e.Site));
            }
            else
            {
                PubSub.Publish(new FileNameUpdated(e, e.Data));
            }
        }

        /// <summary>
        /// Updates the depots.
        /// </summary>
        /// <param name="e">Event.</param>
        private void _UpdateDepot(RenameDone e)
        {
            fView.UpdateProgress((String)fNls.UpdateObjects, Kit.Models.TextType.Info);
            PubSub.Publish(new ObjectsFetched(e, new[] { e.Data }, e.User));
            if(e.IsFolder)
            {
                // Only folders also invalidate the container, identified by the chronicle id and
                // both URLs.
                PubSub.Publish(new InvalidateContainer(e, e.ChronicleId, e.OldRelUrl, e.NewRelUrl));
            }
        }

        /// <summary>
        /// Subscribes needed events.
        /// </summary>
        private void _Subscribe()
        {
            PubSub.Subscribe<MessagePosted>(_Handle).
                Subscribe<RenameDone>(_Handle);
        }

        #endregion

        #region Fields

        private IRenameView fView;
        private IRename fRename;
        private dynamic fNls;

        #endregion
    }
}
