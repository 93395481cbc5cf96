using System;
using DalveRo.Kit;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Messages;
using DalveRo.SPO.Domain.Scheme;

namespace DalveRo.SPO.App.Scheme {

  internal sealed class SchemesSaga: Saga {

    /// <summary>
    /// Subscribes in the constructor, so handlers are live as soon as the saga exists.
    /// </summary>
    public SchemesSaga(IServices services, ISchemesView view): base(services) {
      fView = view;
      fNls  = L10N.Create("Cache");
      _Subscribe();
    }

    override protected void _Dispose(bool disposing) {
      fView?.Purge();
      base._Dispose(disposing);
    }

    /// <summary>
    /// The view opens only when the requested session is connected; a null or disconnected session
    /// shows nothing. It lists the site's list schemes and refreshes them from that session.
    /// </summary>
    public void StartWith(ManageSchemes cmd) {
      var session = _RequestSession(cmd.Session, cmd);
      if (session?.IsConnected == true) {
        Command = cmd;
        fView.InitializeListCache(cmd.Package, () => _RefreshLists(session), _Close);
        fView.Display();
      }
    }

    /// <summary>
    /// The scheme provider reads the site's webs and lists again; SchemeDataUpdated tells when it
    /// is done.
    /// </summary>
    private void _RefreshLists(ISession session)
    {
      fView.InitializeOutput(string.Format((string)((dynamic)fNls).UpdateSchemes, session.SiteUrl), _Close);
      PubSub.Publish(new UpdateSchemeData(Command, session));
    }

    private void _Close() {
      fView.Close();
    }

    private void _Subscribe() {
      PubSub
        .Subscribe<MessagePosted>    (_Handle)
        .Subscribe<SchemeDataUpdated>(_Handle);
    }

    private void _Handle(MessagePosted e) {
      fView.UpdateProgress(e.Message);
    }

    private void _Handle(SchemeDataUpdated e) {
      // Only the refresh this dialog asked for closes it.
      if (_FromCommand(e)) _Close();
    }

    private ISchemesView    fView;
    private object          fNls;
  }
}
