/*
 * Runs the clipboard view and the copy and move workflows, switching one active view between a
 * clipboard view and an organize view. Each StartWith records the command, sets up a view with
 * callbacks and displays it; confirming in the organize view starts the copy or move. Published
 * events report progress, and CopyDone or MoveDone trigger follow-up events that refresh the
 * affected objects and request their selection. The handlers read fView, so they depend on a
 * StartWith having set it.
 */
namespace DalveRo.SPO.App.Organize
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Common;
  using Domain;
  using Domain.Cms;
  using Domain.Clipboard;
  using Domain.Copy;
  using Domain.Delete;
  using Domain.Fetch;
  using Domain.Messages;
  using Domain.Move;
  using Kit;
  using Kit.Events;
  using Kit.Extensions;

  internal sealed class OrganizeSaga : Saga
  {
    /// <summary>
    /// The view currently shown; _StartOrganizeView compares it by reference to decide whether the
    /// organize view still has to be displayed.
    /// </summary>
    private ISagaView fView;
    private IClipboardView fClipboardView;
    private IOrganizeView fOrganizeView;
    private ICopy fCopy;
    private IMove fMove;
    /// <summary>
    /// Localized strings for the "Organize" area, read by property name such as UpdateObjects.
    /// </summary>
    private dynamic fNls;

    public OrganizeSaga(
    IServices services,
    IClipboardView clipboardView,
    IOrganizeView organizeView,
    ICopy copy,
    IMove move)
      : base(services)
    {
      IClipboardView iClipboardView = clipboardView;
      IOrganizeView iOrganizeView = organizeView;
      ICopy iCopy = copy;
      IMove iMove = move;
      dynamic d = L10N.Create("Organize");
      this.fClipboardView = iClipboardView;
      this.fOrganizeView = iOrganizeView;
      this.fCopy = iCopy;
      this.fMove =  iMove;
      this.fNls = d;
      // Subscribing here means events are handled from construction onward, even before any
      // StartWith call.
      this._Subscribe();
    }

    protected override void _Dispose(bool disposing)
    {
      // Null-conditional calls let disposal purge whichever collaborators are present.
      this.fClipboardView?.Purge();
      this.fOrganizeView?.Purge();
      this.fCopy?.Purge();
      this.fMove?.Purge();
      base._Dispose(disposing);
    }

    public void StartWith(ViewClipboard cmd)
    {
      this.Command = (Message) cmd;
      ClipboardPackage pkg = cmd.Package;
      // On confirmation the clipboard view closes and, if a package exists, a ClipboardUpdated
      // event carries the package updated with the returned objects.
      this.fClipboardView.Initialize(cmd.Site, pkg, (Action<IEnumerable<ICmsObject>>)(objs =>
      {
        ((ISagaView) this.fClipboardView).Close();
        if ((object) pkg == null)
          return;
        ClipboardPackage clipboardPackage = pkg.Update(objs);
        IPublisher pubSub = this.PubSub;
        ViewClipboard cmd1 = cmd;
        ClipboardPackage pkg1 = clipboardPackage;
        ClipboardUpdated clipboardUpdated = new ClipboardUpdated((Message) cmd1, pkg1);
        pubSub.Publish<ClipboardUpdated>(clipboardUpdated);
      }));
      this.fView = (ISagaView) this.fClipboardView;
      this.fView.Display();
    }

    public void StartWith(CopyHere cmd)
    {
      // Continues only when the session request yields a connected session; a null or disconnected
      // result sets neither command nor view.
      if (this._RequestSession(cmd.Session, (Message) cmd)?.IsConnected ?? false)
      {
        this.Command = (Message) cmd;
        this.fOrganizeView.Initialize(
          cmd.Packages,
          cmd.Input.Clone(),
          (Action<CopyInput>)(input => this._Copy(cmd, input)),
          (Action)(() => this.fView.Close()));
        // With a null action this only makes the organize view current and displays it.
        this._StartOrganizeView(null);
      }
    }

    public void StartWith(MoveHere cmd)
    {
      if (this._RequestSession(cmd.Session, (Message) cmd)?.IsConnected ?? false)
      {
        this.Command = (Message) cmd;
        this.fOrganizeView.Initialize(
          cmd.Packages,
          cmd.Input.Clone(),
          (Action<MoveInput>)(input => this._Move(cmd, input)),
          (Action)(() => this.fView.Close()));
        this._StartOrganizeView(null);
      }
    }

    private void _Copy(CopyHere cmd, CopyInput input)
    {
      cmd.Input.Update(input);
      cmd.NewName = input.NewName;
      // The organize view is already current here, so _StartOrganizeView just runs the copy.
      this._StartOrganizeView((Action)(() => this.fCopy.StartProcess(cmd, cmd.Packages, cmd.Session, input)));
    }

    private void _Move(MoveHere cmd, MoveInput input)
    {
      cmd.Input.Update(input);
      cmd.NewName = input.NewName;
      this._StartOrganizeView((Action)(() => this.fMove.StartProcess(cmd, cmd.Packages, cmd.Session, input)));
    }

    private void _Subscribe()
    {
      this.PubSub.Subscribe<MessagePosted>(new Action<MessagePosted>(this._Handle)).Subscribe<CopyDone>(new Action<CopyDone>(this._Handle)).Subscribe<MoveDone>(new Action<MoveDone>(this._Handle));
    }

    private void _Handle(MessagePosted e)
    {
      this.fView.UpdateProgress(e.Message, e.Type);
    }

    private void _Handle(CopyDone e)
    {
      this.fView.UpdateProgress(string.Format(this.fNls.UpdateObjects));
      // Fetched children are published only when the data map has entries.
      if (!((OperationDone) e).DataMap.IsEmpty<ICmsData>())
      {
        this.PubSub.Publish<ChildObjectsFetched>(new ChildObjectsFetched((Message) e, ((OperationDone) e).DataMap, e.User, e.Container));
      }
      this._Finish((OperationDone) e);
    }

    private void _Handle(MoveDone e)
    {
      // Moved objects are removed, the fetched data inserted and URLs rebased before finishing.
      this._RemoveObjects(e);
      this._InsertObjects(e);
      this._UpdateCache(e);
      this._Finish((OperationDone) e);
    }

    private void _RemoveObjects(MoveDone e)
    {
      this.fView.UpdateProgress(string.Format(this.fNls.RemoveObjects));
      // Orders moved objects by how many '/' their server relative URL has, shallowest first:
      // "/a/b" (2) precedes "/a/b/c" (3).
      ICmsObject[] array = e.MovedMap.OrderBy<ICmsObject, int>((Func<ICmsObject, int>) (cmsObj => ((IEnumerable<char>) cmsObj.ServerRelativeUrl).Count<char>((Func<char, bool>) (s => s == '/')))).ToArray<ICmsObject>();
      this.PubSub.Publish<ObjectsDeleted>(new ObjectsDeleted((Message) e, (IEnumerable<ICmsObject>) array, e.Site, (CmsId) null));
    }

    private void _InsertObjects(MoveDone e)
    {
      this.fView.UpdateProgress(string.Format(this.fNls.UpdateObjects));
      this.PubSub.Publish<ChildObjectsFetched>(new ChildObjectsFetched((Message) e, ((OperationDone) e).DataMap, e.User, e.Container));
    }

    private void _UpdateCache(MoveDone e)
    {
      // One ServerRelativeUrlUpdated per rebase entry, pairing its key with its value.
      e.RebaseMap.ForEach<Kit.Models.KeyValue>((Action<Kit.Models.KeyValue>) (item => this.PubSub.Publish<ServerRelativeUrlUpdated>(new ServerRelativeUrlUpdated((Message) e, item.Key, item.Value, e.Site))));
    }

    private void _StartOrganizeView(Action action = null)
    {
      if (this.fView == this.fOrganizeView)
      {
        if (action == null)
          return;
        action();
      }
      else
      {
        this.fView = (ISagaView) this.fOrganizeView;
        // The action runs before Display, so the operation starts before the view appears.
        if (action != null)
          action();
        this.fView.Display();
      }
    }

    private void _Finish(OperationDone e)
    {
      // Completion reporting goes to the base helper with the current view and strings, then
      // selection of the affected items is requested.
      this._Handle(e, this.fView, this.fNls);
      this.PubSub.Publish<SelectionRequested>(new SelectionRequested((Message) e, e.ChronicleIds));
    }
  }
}
