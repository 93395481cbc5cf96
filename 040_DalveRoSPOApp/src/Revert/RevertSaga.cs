using System;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Messages;
using DalveRo.SPO.Domain.Revert;

namespace DalveRo.SPO.App.Revert
{
    /// <summary>
    /// Revert workflow saga.
    /// </summary>
    internal sealed class RevertSaga: Saga
    {
        #region ctors

        public RevertSaga(IServices services, IRevertView view, IRevert revert): base(services)
        {
            object nls;

            fView= view;
            fRevert= revert;
            nls= L10N.Create("Revert");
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
            // The view and the revert process are both purged before the base saga is disposed.
            fView?.Purge();
            fRevert?.Purge();
            base._Dispose(disposing);
        }

        #endregion

        #region Command interface

        /// <summary>
        /// Starts a revert process with given command arguments.
        /// </summary>
        /// <param name="cmd">Command.</param>
        public void StartWith(Domain.Revert.Revert cmd)
        {
            ISession newSession;

            newSession= _RequestSession(cmd.Session, cmd);
            // A null session counts as not connected, and then no dialog is displayed.
            if(newSession?.IsConnected?? false)
            {
                Command= cmd;
                // The process starts only when the user confirms in the view; the session obtained
                // here is captured for that later call.
                fView.Initialize(()=> fRevert.StartProcess(Command, cmd.Packages, newSession), ()=> fView.Close());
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
        /// Revert is done.
        /// </summary>
        /// <param name="e">Event.</param>
        private void _Handle(Domain.Revert.RevertDone e)
        {
            // The shared base handler reports completion in this view with the revert texts.
            _Handle(e, fView, fNls);
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Subscribes needed events.
        /// </summary>
        private void _Subscribe()
        {
            PubSub.Subscribe<MessagePosted>(_Handle).
                Subscribe<Domain.Revert.RevertDone>(_Handle);
        }

        #endregion

        #region Fields

        private IRevertView fView;
        private IRevert fRevert;
        private dynamic fNls;

        #endregion
    }
}
