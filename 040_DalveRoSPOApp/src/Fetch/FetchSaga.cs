/*
 * A saga that starts fetch, checkout and status-validation operations through IFetch and shows
 * their progress in a view. Each StartWith overload gets a connected session, stores the request
 * in Command, starts the matching IFetch call, and then opens the view with a localized start
 * message. Results come back as FetchDone and FetchStatusDone events, and posted text arrives as
 * MessagePosted. Each handler acts only when _FromCommand passes, then closes the view or shows an
 * error state. After a fetch finishes, a pending message carried by FetchFiles or Checkout is
 * filled with that fetch's path map and chronicle ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalveRo.Kit.Events;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Checkout;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Edit;
using DalveRo.SPO.Domain.Fetch;
using DalveRo.SPO.Domain.Messages;
using DalveRo.SPO.Domain.View;

namespace DalveRo.SPO.App.Fetch
{
  internal sealed class FetchSaga : Saga
  {
    public FetchSaga(Common.IServices services, IFetchView view, IFetch fetch) : base(services)
    {
      fView = view;
      fFetch = fetch;
      fNls = L10N.Create(nameof(Fetch));

      // Subscribing happens last so that fView and fNls, which every handler reads, are assigned
      // before any event can reach a handler.
      _Subscribe();
    }

    protected override void _Dispose(bool disposing)
    {
      // The null-conditional call lets disposal go ahead even when no view was supplied.
      fView?.Purge();
      base._Dispose(disposing);
    }

    public void StartWith(FetchFiles cmd)
    {
      var session = _Connect(cmd.Session, cmd);
      if (session != null && session.IsConnected)
      {
        // Command is set only after a connected session exists, so a failed connection leaves it
        // as it was and starts nothing.
        Command = cmd;
        //  Save pending message
        fPendingMessage = cmd.PendingMessage;
        // The operation starts before the view opens, and it receives Command, so Command must
        // already be assigned here.
        _Fetch(cmd.Packages, session);
        _Display(cmd);
      }
    }

    public void StartWith(FetchFileByUrl cmd)
    {
      var session = _RequestSession(cmd.Url, cmd.ParentId, cmd);
      // No IsConnected check is needed because _RequestSession returns null unless the session
      // ended up connected.
      if (session != null)
      {
        Command = cmd;
        _Fetch(cmd.Url, session);
        _Display(cmd);
      }
    }

    public void StartWith(FetchFileById cmd)
    {
      // Unlike the other overloads, Command is assigned before the session lookup, so it holds
      // this request even when the lookup fails.
      Command = cmd;
      // An explicitly supplied session wins, and the chronicle id is used to find one only when
      // none was given.
      var session = cmd.Session ?? _FindSession(cmd.ChronicleId, cmd);
      if (session == null) return;
      // A found but disconnected session goes through a connection request, and the result is
      // tested again below.
      if (!session.IsConnected) session = _RequestSession(session, cmd); //  Requesting connection
      if (session != null && session.IsConnected)
      {
        _FetchById(cmd.ChronicleId, session);
        _Display(cmd);
      }
    }

    public void StartWith(Checkout cmd)
    {
      var session = _RequestSession(cmd.Session, cmd);
      if (session != null && session.IsConnected)
      {
        Command = cmd;
        //  Save pending message
        fPendingMessage = cmd.PendingMessage;
        _Checkout(cmd.Packages, session);
        _Display(cmd);
      }
    }

    public void StartWith(CheckoutByUrl cmd)
    {
      var session = _RequestSession(cmd.Url, cmd.ParentId, cmd);
      if (session != null)
      {
        Command = cmd;
        _Checkout(cmd.Url, session);
        _Display(cmd);
      }
    }

    public void StartWith(CheckoutById cmd)
    {
      Command = cmd;
      //
      //  Checkout by document id will establish its own session and return an error
      // if the document is already checked out.
      //
      _Checkout(cmd.ChronicleId);
      // The view opens without any session check, because the checkout call below gets no session
      // from this class.
      _Display(cmd);
    }

    public void StartWith(FetchStatusByUrl cmd)
    {
      var session = _RequestSession(cmd.Url, cmd.ParentId, cmd);
      if (session != null)
      {
        Command = cmd;
        _Validate(cmd.Url, session);
        _Display(cmd);
      }
    }

    private void _Fetch(IEnumerable<FetchFilePackage> pkgs, ISession session)
    {
      fFetch.StartFetch(Command, pkgs, session);
    }

    private void _Fetch(string url, ISession session)
    {
      fFetch.StartFetch(Command, url, session);
    }

    private void _FetchById(string chronicleId, ISession session)
    {
      fFetch.StartFetchById(Command, chronicleId, session);
    }

    private void _Checkout(IEnumerable<CheckoutPackage> pkgs, ISession session)
    {
      fFetch.StartCheckout(Command, pkgs, session);
    }

    private void _Checkout(string url, ISession session)
    {
      fFetch.StartCheckout(Command, url, session);
    }

    private void _Checkout(string chronicleId)
    {
      fFetch.StartCheckout(Command, chronicleId);
    }

    private void _Cancel()
    {
      // This is passed to the view as its cancel callback, and it only closes the view.
      fView.Close();
    }

    private void _Validate(string url, ISession session)
    {
      fFetch.StartValidate(Command, url, session);
    }

    private void _Subscribe()
    {
      PubSub.Subscribe<MessagePosted>(_Handle)
             .Subscribe<FetchDone>(_Handle)
             .Subscribe<FetchStatusDone>(_Handle);
    }

    private void _Handle(MessagePosted e)
    {
      // This tests the saga's current Command, not the event, so every posted message reaches the
      // view while that check holds.
      if (!_FromCommand(Command)) return;
      fView.UpdateProgress(e.Message, e.Type);
    }

    private void _Handle(FetchDone e)
    {
      if (!_FromCommand(e)) return;
      //  Sets up pending message, if there is one.
      _SetupPendingMessage(e);
      // The pending message is filled even when the fetch failed. On error the view stays open in
      // an error state, and on success it closes.
      if (e.HasError)
      {
        fView.UpdateState(fNls.HasErrors);
        return;
      }
      fView.Close();
    }

    private void _Handle(FetchStatusDone e)
    {
      if (!_FromCommand(e)) return;
      fView.Close();
    }

    private ISession _RequestSession(string url, string uid, Message src)
    {
      var session = _RequestSession(uid, src);
      if (session == null)
      {
        // The URL is used only in the log text, and null is returned whether the lookup failed or
        // the connection failed.
        Logger.Info(string.Format(fNls.SessionNotFound, url));
        return null;
      }
      return session;
    }

    private ISession _RequestSession(string uid, Message src)
    {
      var session = _QuerySession(uid, src);
      if (session == null) return null;
      // The found session is connected before use, and anything still unconnected is reported as
      // null.
      session = _Connect(session, src);
      if (session == null || !session.IsConnected) return null;
      return session;
    }

    private ISession _QuerySession(string uid, Message src)
    {
      var d = new QuerySession(src, uid);
      PubSub.Publish(d);
      // Session is read straight after Publish returns, so it must be filled by a subscriber
      // during publishing.
      return d.Session;
    }

    private void _Display(FetchFiles cmd)
    {
      fView.Initialize(_StartMessage(cmd), _Cancel);
      fView.Display();
    }

    private void _Display(FetchFileByUrl cmd)
    {
      string msg = string.Format(fNls.StartFetch, cmd.ServerRelativeUrl);
      fView.Initialize(msg, _Cancel);
      fView.Display();
    }

    private void _Display(FetchFileById cmd)
    {
      string msg = string.Format(fNls.StartFetch, cmd.ChronicleId);
      fView.Initialize(msg, _Cancel);
      fView.Display();
    }

    private void _Display(Checkout cmd)
    {
      fView.Initialize(_StartMessage(cmd), _Cancel);
      fView.Display();
    }

    private void _Display(CheckoutByUrl cmd)
    {
      string msg = string.Format(fNls.StartCheckout, cmd.ServerRelativeUrl);
      fView.Initialize(msg, _Cancel);
      fView.Display();
    }

    private void _Display(CheckoutById cmd)
    {
      string msg = string.Format(fNls.StartCheckout, cmd.ChronicleId);
      fView.Initialize(msg, _Cancel);
      fView.Display();
    }

    private void _Display(FetchStatusByUrl cmd)
    {
      string msg = string.Format(fNls.StartValidate, cmd.ServerRelativeUrl);
      fView.Initialize(msg, _Cancel);
      fView.Display();
    }

    private string _StartMessage(FetchFiles cmd)
    {
      // With 3 packages this formats StartFetchAll with 3, and with exactly 1 it formats
      // StartFetch with that package's name. Zero packages also take the "All" branch, showing 0.
      return cmd.Packages.Count() != 1 ? string.Format(fNls.StartFetchAll, cmd.Packages.Count()) : string.Format(fNls.StartFetch, cmd.Packages.First().Name);
    }

    private string _StartMessage(Checkout cmd)
    {
      return cmd.Packages.Count() != 1 ? string.Format(fNls.StartCheckoutAll, cmd.Packages.Count()) : string.Format(fNls.StartCheckout, cmd.Packages.First().Name);
    }

    //  Processes pending message by setting up a command to update paths in the document.
    private void _SetupPendingMessage(FetchDone e)
    {
      // ViewDocs receives both the path map and the chronicle ids, while EditDocs receives only
      // the ids. The message is changed in place and is not published here.
      if (fPendingMessage is ViewDocs view)
      {
        view.IdPathMap = e.PathMap;
        view.ChronicleIds = e.ChronicleIds;
      }
      else if (fPendingMessage is EditDocs edit) edit.ChronicleIds = e.ChronicleIds;
    }

    private readonly IFetchView fView;
    private readonly IFetch fFetch;
    /// <summary>
    /// Because this is dynamic, localized string properties are bound at runtime, so a misspelled
    /// name only fails when it is used.
    /// </summary>
    private readonly dynamic fNls;
    /// <summary>
    /// Only the FetchFiles and Checkout overloads set this, and it is read when FetchDone arrives.
    /// </summary>
    private Message fPendingMessage;
  }
}
