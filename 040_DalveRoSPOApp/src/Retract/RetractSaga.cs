using System;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Messages;
using DalveRo.SPO.Domain.Retract;

namespace DalveRo.SPO.App.Retract
{
    /// <summary>
    /// Retract workflow saga.
    /// </summary>
    internal sealed class RetractSaga: Saga
    {
        #region ctors

        public RetractSaga(IServices services, IRetractView view, IRetract retract): base(services)
        {
            object nls;

            fView= view;
            fRetract= retract;
            nls= L10N.Create("Retract");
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
            // The view and the retract process are both purged before the base saga is disposed.
            fView?.Purge();
            fRetract?.Purge();
            base._Dispose(disposing);
        }

        #endregion

        #region Command interface

        /// <summary>
        /// Starts a retract process with given command arguments.
        /// </summary>
        /// <param name="cmd">Command.</param>
        public void StartWith(Domain.Retract.Retract cmd)
        {
            ISession newSession;

            newSession= _RequestSession(cmd.Session, cmd);
            // Without a connected session the command is dropped and no dialog opens.
            if(newSession?.IsConnected?? false)
            {
                Command= cmd;
                // The process runs only after the user confirms; an empty string is passed as the
                // last argument.
                fView.Initialize(()=> fRetract.StartProcess(Command, cmd.Packages, newSession, String.Empty), ()=> fView.Close());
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
        /// Retract is done.
        /// </summary>
        /// <param name="e">Event.</param>
        private void _Handle(RetractDone e)
        {
            // Completion is reported through the shared base handler with the retract texts.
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
                Subscribe<RetractDone>(_Handle);
        }

        #endregion

        #region Fields

        private IRetractView fView;
        private IRetract fRetract;
        private dynamic fNls;

        #endregion
    }
}
