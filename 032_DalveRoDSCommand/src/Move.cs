/*
 * Moves one repository object from one folder to another on a background task. Process first
 * rejects a move within the same folder: it records an error and notifies at once, without
 * starting a task. Otherwise _Move issues a single Move request built from the document's identity
 * and the source and target folder locations. The first returned object becomes the selection
 * carried by MoveHereDone. The main-thread continuation records task exceptions and then publishes
 * either OperationFailed or MoveHereDone, never both.
 */
using Autofac;
using Renrilio.Garredex.FS.DataModel.Core;
using Renrilio.Garredex.FS.DataModel.Core.Profiles;
using System;
using System.Linq;
using System.Threading.Tasks;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Common.Packages;
using DalveRo.DS.Dfs;
using DalveRo.Kit.Async;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Log;
using DalveRo.Kit.Wpf.Extensions;

namespace DalveRo.DS.Command
{
  internal sealed class Move : IMove
  {
    IPublisher       fPub;
    IXLogger         fLogger;
    INls             fNls;
    IFactory         fDfs;
    IDfsHelper       fHelper;
    ICmsDataFactory  fDataFactory;

    string           fTrigger;
    MoveHereDone     fContinue;
    OperationFailed  fFailure;

    string           fDoneMoveMsg;

    //-------------------------- API
    //-------------------------- API
    //-------------------------- API

    public Move(IPublisher pub, IXLogger logger, INls nls, IFactory dfs, IDfsHelper helper, ICmsDataFactory dataFactory)
    {
      fPub         = pub;
      fLogger      = logger;
      fNls         = nls;
      fDfs         = dfs;
      fHelper      = helper;
      fDataFactory = dataFactory;
    }

    //-----------------------
    public void Process(string trigger, MovePackage pkg)
    {
      _Initialize(trigger, pkg);

      // Same-folder moves stop here, and the caller receives OperationFailed synchronously with
      // the text under Clipboard_CannotMoveWithin.
      if (pkg.SameFolder)
      {
        _AddError(new Exception(fNls[_T("CannotMoveWithin")]));
        _Notify();
        return;
      }

      Action da = () => _StartMove(pkg);

      // Runs _StartMove off the main thread; _DoneMove follows on the main thread.
      ParallelHelper.StartLongTask(da).
          ContinueOnMainThread(_DoneMove);
    }

    //-------------------------- properties
    //-------------------------- properties
    //-------------------------- properties
    //-------------------------- members
    //-------------------------- members
    //-------------------------- members

    void _StartMove(MovePackage pkg)
    {
      try
      {
        _Move(pkg.Id, pkg.FromId, pkg.ToId);
      }
      catch (Exception ex)
      {
        _AddError(ex); // lets process other objects
      }
    }

    //-----------------------
    void _Move(CmsId docId, CmsId fromId, CmsId toId)
    {
      // The document's id is turned into an id set, the form the Move call takes for the objects
      // to move.
      var set = fDfs.CreateIdSet(docId);
      var id = set.Identities.First();

      // The source and target locations are built from the folders' object ids only.
      var st = new ObjectLocation{ Identity = fDfs.CreateId(fromId.ObjectId)};
      var en = new ObjectLocation{ Identity = fDfs.CreateId(toId.ObjectId)};

      // An empty DataPackage is passed, so no data objects are sent along with the move request.
      var dpk = new DataPackage();
      var mp  = new MoveProfile { IsNonCurrentObjectAllowed = false}; // loosing .DropNewVersion = false completely
      var pp  = fDfs.PropertyIdProfile;
      var opts = new OperationOptions {MoveProfile = mp, PropertyProfile = pp};

      var result = fDfs.ObjectService.Move(set, st, en, dpk, opts);

      _SetSelection(result);
    }

    //-----------------------
    void _SetSelection(DataPackage dpk)
    {
      // The first returned object becomes the selection; with an empty result, null is handed to
      // CreateCmsId.
      var dob = dpk.DataObjects.FirstOrDefault();
      fContinue.IdToSelect = fDataFactory.CreateCmsId(dob);
    }

    //-----------------------
    void _DoneMove(Task t)
    {
      _Observe(t);
      _Notify();
    }

    #region basics
    void _Initialize(string trigger, MovePackage pkg)
    {
      fDoneMoveMsg   = fNls[_T("DoneMove")];
      fTrigger   = trigger;
      fContinue  = new MoveHereDone{ Trigger = fTrigger, FromId = pkg.FromId, ToId = pkg.ToId};
      fFailure   = new OperationFailed { Trigger = fTrigger};
    }

    string _T(string msg)
    {
      // Keys use the Clipboard_ prefix, not one named after Move.
      return "Clipboard_" + msg;
    }

    void _AddError(Exception ex)
    {
      var msg = ex.Message.DfTwoLines();
      fFailure.Add(new Exception(msg, ex));
    }

    void _Observe(Task t)
    {
      try
      {
        t.ObserveException();
      }
      catch (AggregateException x)
      {
        fFailure.Add(x.InnerException);
      }
    }

    void _Progress(string msg)
    {
      // Progress<string> yields results that arrive out of order, new MessagePosted is immutable
      var ev = new MessagePosted { Trigger = fTrigger, Message = msg };
      Action da = () => fPub.Publish(ev);
      da.InvokeOnMain();
    }

    void _Notify()
    {
      // On failure only OperationFailed is published, so MoveHereDone and its selection are not
      // sent.
      if (fFailure.IsActive)
      {
        fFailure.Log(fLogger);
        fPub.Publish(fFailure);
        return;
      }

      fPub.Publish(fContinue);
    }
    #endregion

  }
}
