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
    /// shows nothing.
    /// </summary>
    public void StartWith(ManageSchemes cmd) {
      if (_RequestSession(cmd.Session, cmd)?.IsConnected == true) {
        fView.Display();
      }
    }

    private void _RefreshLists(ISession session)
    {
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

    }

    private ISchemesView    fView;
    private object          fNls;
  }
}
