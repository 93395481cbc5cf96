/*
 * Runs a publish dialog. StartWith checks for a connected session, stores the command, and gives
 * the view two callbacks. The first passes the command's packages, the session and the user's
 * comment to the publish service, and the second closes the view. Progress messages update the
 * view, and PublishDone goes to the base handler together with the view and localized texts.
 */
using System.IO;
using DalveRo.Kit;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Messages;
using DalveRo.SPO.Domain.Publish;

namespace DalveRo.SPO.App.Publish
{
    internal sealed class PublishSaga : Saga
    {
        private IPublishView fView;
        private IPublish fPublish;
        private dynamic fNls;

        public PublishSaga(IServices services, IPublishView view, IPublish publish) : base(services)
        {
            (fView, fPublish, fNls) = (view, publish, L10N.Create("Publish"));
            _Subscribe();
        }

        protected override void _Dispose(bool disposing)
        {
            fView?.Purge();
            fPublish?.Purge();
            base._Dispose(disposing);
        }

        public void StartWith(Domain.Publish.Publish cmd)
        {
            var newSession = _RequestSession(cmd.Session, cmd);
            if (newSession?.IsConnected ?? false)
            {
                Command = cmd;
                // The lambda captures newSession and cmd, so publishing uses the session obtained
                // here; no field holds it.
                fView.Initialize(comment => fPublish.StartProcess(Command, cmd.Packages, newSession, comment), () => fView.Close());
                fView.Display();
            }
        }

        private void _Subscribe()
        {
            PubSub.Subscribe<MessagePosted>(_Handle)
                .Subscribe<PublishDone>(_Handle);
        }

        private void _Handle(MessagePosted e) => fView.UpdateProgress(e.Message, e.Type);

        private void _Handle(PublishDone e) => _Handle(e, fView, fNls);
    }
}
