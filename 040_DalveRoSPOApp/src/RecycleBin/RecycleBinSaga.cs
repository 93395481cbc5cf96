/*
 * Shows a site's recycle bin. StartWith gets a connected session, posts a progress message naming
 * the site-relative URL, asks the recycle bin service to fetch the items, and displays the view.
 * The fetched result either fills the view with the site and its items, or, if there are any
 * errors, switches the view to output only with the localized error text. Restore and delete
 * requests from the view are passed to the service with the stored session.
 */
using System;
using System.Linq;
using DalveRo.Kit;
using DalveRo.Kit.Models;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Messages;
using DalveRo.SPO.Domain.RecycleBin;

namespace DalveRo.SPO.App.RecycleBin
{
    internal sealed class RecycleBinSaga : Saga
    {
        private IRecycleBinView fView;
        private IRecycleBin fRecycleBin;
        private dynamic fNls;
        private ISession fSession;

        public RecycleBinSaga(IServices services, IRecycleBinView view, IRecycleBin recyclebin) : base(services)
        {
            (fView, fRecycleBin, fNls) = (view, recyclebin, L10N.Create("RecycleBin"));
            _Subscribe();
        }

        protected override void _Dispose(Boolean disposing)
        {
            fView?.Purge();
            fRecycleBin?.Purge();
            base._Dispose(disposing);
        }

        public void StartWith(ViewRecycleBin cmd)
        {
            var session = _RequestSession(cmd.Session, cmd);
            if (session?.IsConnected ?? false)
            {
                Command = cmd;
                fSession = session;

                // fNls is dynamic, so assigning to a String makes the formatted message typed
                // again.
                String msg = String.Format(fNls.FetchRecycleBin, fSession.SiteRelativeUrl);
                fView.UpdateProgress(msg, TextType.Normal);
                fRecycleBin.Fetch(cmd, fSession);

                fView.Display();
            }
        }

        private void _Subscribe()
        {
            PubSub.Subscribe<MessagePosted>(_Handle)
                .Subscribe<RecycleBinFetched>(_Handle)
                .Subscribe<RestoreRecycledItems>(_Handle)
                .Subscribe<DeleteRecycledItems>(_Handle)
                .Subscribe<RecycledItemsRestored>(_Handle);
        }

        private void _Handle(RecycleBinFetched e)
        {
            // Any error at all discards the items, even if some were returned.
            if (e.Errors.Any())
            {
                fView.InitializeOutput(null, _Close);
                // The cast gives UpdateState a String argument, so the call is bound at compile
                // time instead of being dispatched dynamically through fNls.
                fView.UpdateState((String)fNls.HasErrors, null);
                return;
            }

            fView.Initialize(fSession.Site, e.Items, _Close);
        }

        private void _Handle(MessagePosted e) => fView.UpdateProgress(e.Message, e.Type);

        /// <summary>
        /// Restore and delete use fSession, which is set only after StartWith found a connected
        /// session.
        /// </summary>
        private void _Handle(RestoreRecycledItems e) => fRecycleBin.Restore(e, e.Items, fSession);

        private void _Handle(DeleteRecycledItems e) => fRecycleBin.Delete(e, e.Items, fSession);

        private void _Handle(RecycledItemsRestored e)
        {
        }

        private void _Close() => fView?.Close();
    }
}
