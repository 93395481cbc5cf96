/*
 * Shows a confirmation view for a ClearWorkSet or DeleteEntries command and publishes the command
 * again, marked ready, only if the view confirmed it. Both StartWith overloads follow the same
 * steps and differ only in the flag passed to the view's Initialize.
 */
using JetBrains.Annotations;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain.Delete;

namespace DalveRo.SPO.App.Delete
{
    internal sealed class ClearWorkSetSaga : Saga
    {
        private IClearWorkSetView fView;

        [UsedImplicitly]
        public ClearWorkSetSaga( IServices services, IClearWorkSetView view )
            : base ( services )
        {
            fView = view;

            _Subscribe();
        }

        protected override void _Dispose( bool disposing )
        {
            fView?.Purge();
            fView = null;

            base._Dispose( disposing );
        }

        /// <summary>
        /// Returns at once for a ready command, so a command that has already been confirmed and
        /// published is not confirmed again. The local ok is read only after Display returns, so
        /// the command is published only if the view ran the callback before then.
        /// </summary>
        public void StartWith( ClearWorkSet cmd )
        {
            if ( cmd.IsReady )
                return;

            var ok = false;

            fView.Initialize( false, () => { ok = true; } );
            fView.Display();

            if ( ok )
            {
                cmd.SetReady();
                PubSub.Publish( cmd );
            }
        }

        public void StartWith( DeleteEntries cmd )
        {
            if ( cmd.IsReady )
                return;

            var ok = false;

            // Same steps as the ClearWorkSet overload, except that true is passed to the view
            // instead of false.
            fView.Initialize( true, () => { ok = true; } );
            fView.Display();

            if ( ok )
            {
                cmd.SetReady();
                PubSub.Publish( cmd );
            }
        }

        private void _Subscribe()
        {
        }
    }
}
