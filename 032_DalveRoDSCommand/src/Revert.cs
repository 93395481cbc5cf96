/*
 * Cancels checkouts for a batch of objects on a background task and reports their refreshed state.
 * The packages are split by RootOnly into two arrays, and _StartRevert starts one child task for
 * each non-empty group. Each group cancels its checkouts in one request, re-queries the objects,
 * and adds them to ObjectsChanged as documents or as VDMs. The two groups can run at the same time
 * and share fContinue and fFailure. When the task completes, the main thread publishes
 * ObjectsChanged together with either OperationFailed or a CancelCheckoutDone pending event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Renrilio.Garredex.FS.DataModel.Core;

using DalveRo.Kit.Async;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Events;
using DalveRo.Log;
using DalveRo.Kit.Wpf.Extensions;

using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Packages;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Dfs;


namespace DalveRo.DS.Command
{
  internal sealed class Revert : IRevert
  {
    IPublisher       fPub;
    IXLogger         fLogger;
    INls             fNls;
    IFactory         fDfs;
    IDfsHelper       fHelper;
    ICmsDataFactory  fDataFactory;

    string           fTrigger;

    /// <summary>
    /// Arrays filled by _Prepare before the task starts; each package lands in exactly one of them.
    /// </summary>
    IEnumerable<RevertPackage>   fRootOnly;
    IEnumerable<RevertPackage>   fVdm;

    ObjectsChanged               fContinue;
    OperationFailed              fFailure;

    //-------------------------- API
    //-------------------------- API
    //-------------------------- API

    public Revert(IPublisher pub, IXLogger logger, INls nls, IFactory dfs, IDfsHelper helper, ICmsDataFactory dataFactory)
    {
      fPub         = pub;
      fLogger      = logger;
      fNls         = nls;
      fDfs         = dfs;
      fHelper      = helper;
      fDataFactory = dataFactory;
    }

    //-----------------------
    public void Process(string trigger, IEnumerable<RevertPackage> pkgs)
    {
      _Initialize(trigger);
      // _Prepare must run before the task starts, since _StartRevert reads both arrays.
      _Prepare(pkgs);

      Action da = _StartRevert;

      ParallelHelper.StartLongTask(da).
          ContinueOnMainThread(_DoneRevert);
    }

    //-------------------------- properties
    //-------------------------- properties
    //-------------------------- properties
    //-------------------------- members
    //-------------------------- members
    //-------------------------- members

    void _StartRevert()
    {
      var all = new List<Action>();

      // Empty groups get no task, so an empty input starts none and only the notification follows.
      if (!fRootOnly.IsEmpty())
        all.Add(_RevertRootOnly);

      if (!fVdm.IsEmpty())
        all.Add(_RevertVdm);

      // Each group is started as a child task from inside the long task.
      foreach (var da in all)
        ParallelHelper.StartChildTask(da);
    }

    //-----------------------
    void _DoneRevert(Task t)
    {
      _Observe(t);
      _Notify();
    }

    //-----------------------
    void _RevertRootOnly()
    {
      try
      {
        // Only object ids are passed on, and one cancel request covers the whole group.
        var ids = fRootOnly.Select(pkg => pkg.Id.ObjectId);
        var dpk = _Revert(ids);

        // A null query result adds no documents.
        if (dpk != null)
        {
          var docs = dpk.DataObjects.Select(dob => fDataFactory.CreateDocumentData(dob));
          fContinue.AddDocs(docs);
        }
      }
      catch (Exception ex)
      {
        _AddError(ex); // lets process other objects
      }
    }

    //-----------------------
    void _RevertVdm()
    {
      try
      {
        var ids = fVdm.Select(pkg => pkg.Id.ObjectId);
        var dpk = _Revert(ids, false);

        if (dpk != null)
        {
          var docs = dpk.DataObjects.Select(dob => fDataFactory.CreateDocumentData(dob));
          // These results are added as VDMs rather than plain documents.
          fContinue.AddVdms(docs);
        }
      }
      catch (Exception ex)
      {
        _AddError(ex); // lets process other objects
      }
    }

    //-----------------------
    DataPackage _Revert(IEnumerable<string> rids, bool rootOnly = true)
    {
      DataPackage pkg = null;
      // One id set holds all the ids, so the whole group is cancelled in a single call.
      var ids = fDfs.CreateIdSet(rids);
      try
      {
        fDfs.VersionControlService.CancelCheckout(ids);
      }
      catch (Exception ex)
      {
        _AddError(ex); // lets process other objects
      }
      finally // get actual data for item that we asked to cancel the checkout
      {
        _Progress(fNls[_T("QueryObjects")]);
        // Runs even if the cancel failed, so the returned data shows each object's current state
        // after the attempt; an exception from the query propagates to the calling method's catch
        // block.
        pkg = fHelper.QueryObjects(ids);
      }

      return pkg;
    }

    #region basics
    void _Initialize(string trigger)
    {
      fTrigger      = trigger;
      fContinue     = new ObjectsChanged { Trigger = fTrigger };
      fFailure      = new OperationFailed { Trigger = fTrigger };
    }

    void _Prepare(IEnumerable<RevertPackage> pkgs)
    {
      // Materialized so the split is done once; pkgs is enumerated twice here and not again later.
      fRootOnly   = pkgs.Where(pkg => pkg.RootOnly).ToArray();
      fVdm        = pkgs.Where(pkg => !pkg.RootOnly).ToArray();
    }

    string _T(string msg)
    {
      // Keys use the CancelCheckout_ prefix, for example CancelCheckout_QueryObjects.
      return "CancelCheckout_" + msg;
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
      // On failure the refreshed objects are still published, then OperationFailed, without a
      // pending event.
      if (fFailure.IsActive)
      {
        fFailure.Log(fLogger);
        fPub.Publish(fContinue)
            .Publish(fFailure);
        return;
      }

      // CancelCheckoutDone is attached only when no error was recorded.
      fContinue.PendingEvent = new CancelCheckoutDone {Trigger = fTrigger};
      fPub.Publish(new MessagePosted { Trigger = fTrigger, Message = fNls[_T("UpdateDataCache")] })
          .Publish(fContinue);
    }
    #endregion
  }
}
