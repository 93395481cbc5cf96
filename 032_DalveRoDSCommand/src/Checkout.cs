/*
 * Checks out repository objects in up to four parallel groups and reports the resulting documents
 * and local files through the publisher. Process resets the events and sorts the packages into
 * groups by RootOnly and ThisVersion. A long task then starts one child task per non-empty group,
 * and the main-thread continuation publishes the outcome. Groups not pinned to this version are
 * first mapped to current ids, and the structure group decides through a lock query whether to
 * take only the root. Child tasks share fContinue, fFailure and the fDocs bag, which receives the
 * local path of each checked-out object's first content.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DalveRo.Kit.Async;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Log;
using DalveRo.Kit.Wpf.Extensions;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Common.Models;
using DalveRo.DS.Common.Packages;
using DalveRo.DS.Common.Queries;
using DalveRo.DS.Dfs;
using FS = Renrilio.Garredex.FS.DataModel.Core;
using FSP = Renrilio.Garredex.FS.DataModel.Core.Profiles;

namespace DalveRo.DS.Command
{
  internal sealed class Checkout : ICheckout
  {
    public Checkout(
      IPublisher pub,
      IXLogger logger,
      INls nls,
      IFactory dfs,
      IDfsHelper helper,
      ICmsDataFactory dataFactory) {
      fPub = pub;
      fLogger = logger;
      fNls = nls;
      fDfs = dfs;
      fHelper = helper;
      fDataFactory = dataFactory;
    }

    // Implementation

    public void Process(string trigger, IEnumerable<CheckoutPackage> pkgs) {
      _Initialize(trigger);
      _Prepare(pkgs);
      ParallelHelper
        .StartLongTask(_StartCheckout)
        .ContinueOnMainThread(_DoneCheckout);
    }

    // Implementation

    private void _Initialize(string trigger) {
      fTrigger = trigger;
      fContinue = new ObjectsChanged { Trigger = fTrigger };
      fFailure = new OperationFailed { Trigger = fTrigger };
    }

    private void _Prepare(IEnumerable<CheckoutPackage> pkgs) {
      // Each package lands in exactly one array: both flags true go to fFixed, both false to fVdm,
      // RootOnly alone to fRootOnly, and ThisVersion alone to fFixedVdm.
      fRootOnly = pkgs.Where(pkg => pkg.RootOnly && !pkg.ThisVersion).ToArray();
      fVdm = pkgs.Where(pkg => !pkg.RootOnly && !pkg.ThisVersion).ToArray();
      fFixed = pkgs.Where(pkg => pkg.RootOnly && pkg.ThisVersion).ToArray();
      fFixedVdm = pkgs.Where(pkg => !pkg.RootOnly && pkg.ThisVersion).ToArray();
    }

    private void _StartCheckout() {
      // Only non-empty groups get a child task; for example, two root-only packages and one fixed
      // structure package start two tasks.
      var tasks = new List<Action>(0);

      if (!fRootOnly.IsEmpty()) {
        tasks.Add(_CheckoutRootOnly);
      }

      if (!fVdm.IsEmpty()) {
        tasks.Add(_CheckoutVdm);
      }

      if (!fFixed.IsEmpty()) {
        tasks.Add(_CheckoutFixed);
      }

      if (!fFixedVdm.IsEmpty()) {
        tasks.Add(_CheckoutFixedVdm);
      }

      tasks.ForEach(act => ParallelHelper.StartChildTask(act));
    }

    private void _DoneCheckout(Task t) {
      _Observe(t);
      _Notify();
    }

    private void _CheckoutRootOnly() {
      try {
        var ids = fRootOnly.Select(pkg => pkg.Id);
        // Without ThisVersion, the package ids are replaced by the current version ids from the
        // helper before checkout.
        var checkoutIds = _CurrentIds(ids);
        var coll = _Checkout(checkoutIds)
          .DataObjects
          .Select(dob => fDataFactory.CreateDocumentData(dob));

        fContinue.AddDocs(coll);
      }
      catch (Exception eX) {
        _AddError(eX);
      }
    }

    private void _CheckoutVdm() {
      try {
        var ids = fVdm.Select(pkg => pkg.Id);
        var checkoutIds = _CurrentIds(ids);
        // The lock check sets the rootOnly flag, so a locked descendant limits the checkout to the
        // root.
        var hasDescendantLocked = _HasDescendantLocked(checkoutIds);
        var coll = _Checkout(checkoutIds, hasDescendantLocked)
          .DataObjects
          .Select(dob => fDataFactory.CreateDocumentData(dob));

        fContinue.AddVdms(coll);
      }
      catch (Exception eX) {
        _AddError(eX);
      }
    }

    /// <summary>
    /// The lock query is made only for a single id; with several ids the result is false and every
    /// structure is checked out in full. DescendantLocked is read back from the command after
    /// Publish returns.
    /// </summary>
    private bool _HasDescendantLocked(IEnumerable<string> rids) {
      _ContinueProgress(_T("InspectLock"));

      if (rids.Count() == 1) {
        var cmd = new QueryVdmLocks {
          ObjectId = rids.First()
        };

        try {
          fPub.Publish(cmd);

          if (cmd.DescendantLocked) {
            _ContinueProgress(_T("DescendantLocked"));
            _ContinueProgress(_T("CheckoutRoot"));
          }
          else {
            _ContinueProgress(_T("CheckoutAll"));
          }
        }
        catch (Exception eX) {
          _AddError(eX);
          // A failed query counts as locked, so the checkout falls back to the root only.
          return true;
        }

        return cmd.DescendantLocked;
      }

      return false;
    }

    private void _CheckoutFixed() {
      try {
        // Fixed packages use their ids as given, without resolving current versions.
        var ids = fFixed.Select(pkg => pkg.Id.ObjectId).ToArray();
        var coll = _Checkout(ids)
          .DataObjects
          .Select(dob => fDataFactory.CreateDocumentData(dob));

        fContinue.AddDocs(coll);
      }
      catch (Exception eX) {
        _AddError(eX);
      }
    }

    private void _CheckoutFixedVdm() {
      try {
        var ids = fFixedVdm.Select(pkg => pkg.Id.ObjectId).ToArray();
        // Passing false checks out the whole structure, with no lock check.
        var coll = _Checkout(ids, false)
          .DataObjects
          .Select(dob => fDataFactory.CreateDocumentData(dob));

        fContinue.AddVdms(coll);
      }
      catch (Exception eX) {
        _AddError(eX);
      }
    }

    private IEnumerable<string> _CurrentIds(IEnumerable<CmsId> cmsIds) {
      return fHelper
        .CurrentData(cmsIds.Select(cid => cid.ObjectId).ToArray())
        .Select(d => d.CurrentId)
        .ToArray();
    }

    /// <summary>
    /// rootOnly defaults to true, so the root-only and fixed groups check out just the root.
    /// </summary>
    private FS.DataPackage _Checkout(IEnumerable<string> rids, bool rootOnly = true) {
      FS.DataPackage result = null;
      var idSet = fDfs.CreateIdSet(rids);

      try {
        var opts = new FS.OperationOptions {
          CheckoutProfile =
           new FSP.CheckoutProfile() { CheckoutOnlyVDMRoot = rootOnly },
          ContentProfile = fDfs.ContentProfile,
          PropertyProfile = fDfs.PropertyProfile
        };
        result = fDfs.VersionControlService.Checkout(idSet, opts);
        // Only a successful checkout records local files; the fallback below adds none.
        result.DataObjects.ForEach(_AddContent);
      }
      catch (Exception eX) {
        // If checkout fails, the error is recorded and the objects are fetched with properties
        // only, so the caller can still report them; an exception here reaches the caller's catch.
        _AddError(eX);
        var opts = new FS.OperationOptions { PropertyProfile = fDfs.PropertyProfile };
        result = fDfs.ObjectService.Get(idSet, opts);
      }

      return result;
    }

    private void _AddContent(FS.DataObject dob) {
      // Objects without content are skipped; otherwise the first content's file path is stored
      // with the object id.
      var content = dob.Contents
        .FirstOrDefault();

      if (content != null) {
        fDocs.Add(new DfDoc {
          ObjectId = fHelper.ObjectId(dob),
          FilePath = content.GetAsFile().FullName,
        });
      }
    }

    // Implementation

    private void _AddError(Exception ex) {
      var msg = ex.Message.DfTwoLines();
      fFailure.Add(new Exception(msg, ex));
    }

    private void _StartProgress(string msg) {
      var ev = new MessagePosted {
        Trigger = fTrigger,
        Message = msg,
        Appending = false
      };
      WpfExtensions.InvokeOnMain(() => fPub.Publish(ev));
    }

    private void _ContinueProgress(string msg) {
      // Sets Appending, unlike _StartProgress, which clears it.
      var ev = new MessagePosted {
        Trigger = fTrigger,
        Message = msg,
        Appending = true
      };
      WpfExtensions.InvokeOnMain(() => fPub.Publish(ev));
    }

    private void _FinishProgress() {
      var ev = new FinishMessage { Trigger = fTrigger };
      WpfExtensions.InvokeOnMain(() => fPub.Publish(ev));
    }

    private void _Observe(Task t) {
      try {
        t.ObserveException();
      }
      catch (AggregateException aE) {
        // Only the first inner exception of the task's aggregate is recorded.
        fFailure.Add(aE.InnerException);
      }
    }

    private void _Notify() {
      // With any failure, no CheckoutDone is attached, but the changes collected so far are still
      // published ahead of the failure event.
      if (fFailure.IsActive) {
        fFailure.Log(fLogger);
        fPub.Publish(fContinue).Publish(fFailure);
        return;
      }

      // CheckoutDone carries the collected local files along with the changes event.
      fContinue.PendingEvent = new CheckoutDone {
        Trigger = fTrigger,
        Docs = fDocs
      };

      fPub
        .Publish(new MessagePosted {
          Trigger = fTrigger,
          Message = _T("UpdateDataCache")
        })
        .Publish(fContinue);
    }

    /// <summary>
    /// Unlike in Checkin, _T returns localized text here: "InspectLock" is looked up as
    /// "Checkout_InspectLock".
    /// </summary>
    private string _T(string key) { return fNls["Checkout_" + key]; }

    // Members

    private IPublisher fPub;
    private IXLogger fLogger;
    private INls fNls;
    private IFactory fDfs;
    private IDfsHelper fHelper;
    private ICmsDataFactory fDataFactory;
    private string fTrigger;
    private IEnumerable<CheckoutPackage> fRootOnly;
    private IEnumerable<CheckoutPackage> fVdm;
    private IEnumerable<CheckoutPackage> fFixed;
    private IEnumerable<CheckoutPackage> fFixedVdm;
    private ObjectsChanged fContinue;
    private OperationFailed fFailure;
    /// <summary>
    /// A concurrent bag, because child tasks of different groups add to it in parallel.
    /// </summary>
    private ConcurrentBag<DfDoc> fDocs = new ConcurrentBag<DfDoc>();
  }
}
