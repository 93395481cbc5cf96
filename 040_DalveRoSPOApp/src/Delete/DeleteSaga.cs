/*
 * Runs a delete through a view once a connected session is available, then reports progress and
 * completion back to that view. StartWith records the command and gives the view a start callback
 * and a close callback. The start callback hands the packages, session and parent id to IDelete.
 * The PubSub subscriptions made in the constructor send posted messages and the DeleteDone event
 * back to the same view.
 */
using JetBrains.Annotations;
using System;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain.Delete;
using DalveRo.SPO.Domain.Messages;

namespace DalveRo.SPO.App.Delete
{
    internal sealed class DeleteSaga : Saga
    {
        private IDeleteView fView;
        private IDelete fDelete;
        private dynamic fNls;

        [UsedImplicitly]
        public DeleteSaga( IServices services, IDeleteView view, IDelete delete )
            : base ( services )
        {
            var nls = L10N.Create( "Delete" );

            fView    = view;
            fDelete  = delete;
            fNls     = nls;

            _Subscribe();
        }

        /// <summary>
        /// Purges the view and the delete worker before the base disposal.
        /// </summary>
        protected override void _Dispose( Boolean disposing )
        {
            fView  ?.Purge();
            fDelete?.Purge();

            base._Dispose( disposing );
        }

        public void StartWith( Domain.Delete.Delete cmd )
        {
            // A null session or one that is not connected skips everything below, so no view is
            // shown and Command is left unchanged.
            var session = _RequestSession( cmd.Session, cmd );

            if ( (session?.IsConnected).GetValueOrDefault() )
            {
                Command = cmd;

                // The start lambda reads the Command property when the view calls it, not when the
                // lambda is created; the close lambda only closes the view.
                fView.Initialize
                (
                    () => fDelete.StartProcess( Command, cmd.Packages, session, cmd.ParentId ),
                    () => fView.Close(),
                    cmd
                );

                fView.Display();
            }
        }

        private void _Subscribe()
        {
            PubSub.Subscribe<MessagePosted >( _Handle )
                  .Subscribe<DeleteDone>( _Handle );
        }

        private void _Handle( MessagePosted e )
        {
            // Passes the message's own text type, so the view can show each message in the style
            // it was posted with.
            fView.UpdateProgress( e.Message, e.Type );
        }

        private void _Handle( DeleteDone e )
        {
            // Completion is handled by the base helper, which gets this saga's view and the
            // "Delete" localisation object.
            _Handle( e, fView, fNls );
        }
    }
}
