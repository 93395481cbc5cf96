/*
 * Checks local files back into the repository, one background child task per package, and reports
 * the outcome through the publisher. Process filters the packages and starts a long task that fans
 * out one child task per package, then continues on the main thread. The child tasks share the
 * fContinue and fFailure events, adding checked-in documents to one and errors to the other. The
 * main-thread continuation publishes either the collected changes followed by the failure, or the
 * changes with a pending CheckinDone.
 */
using System;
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
using DalveRo.DS.Common.Packages;
using DalveRo.DS.Dfs;
using FS = Renrilio.Garredex.FS.DataModel.Core;
using FSC = Renrilio.Garredex.FS.DataModel.Core.Content;
using FSP = Renrilio.Garredex.FS.DataModel.Core.Profiles;

namespace DalveRo.DS.Command
{
  internal sealed class Checkin : ICheckin
  {
    public Checkin(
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

    public void Process (string trigger, IEnumerable<CheckinPackage> pkgs) {
      // _Initialize has to run before the task starts, because the child tasks read fTrigger,
      // fPackages and the two events it sets.
      _Initialize(trigger, pkgs);
      ParallelHelper
        .StartLongTask(_StartCheckin)
        .ContinueOnMainThread(_DoneCheckin);
    }

    // Implementation

    private void _Initialize(string trigger, IEnumerable<CheckinPackage> pkgs) {
      fTrigger = trigger;
      fContinue = new ObjectsChanged() { Trigger = fTrigger };
      fFailure = new OperationFailed() { Trigger = fTrigger };
      // Packages with no value in FromFile are dropped here, so they never reach the version
      // control service and produce neither progress nor error.
      fPackages = pkgs.Where(pkg => pkg.FromFile.HasValue()).ToArray();
    }

    private void _StartCheckin() {
      // Each package becomes its own child task, so check-ins can run side by side, and each one
      // catches its own errors.
      fPackages
        .Select(pkg => (Action)(() => _Checkin(pkg)))
        .ToArray()
        .ForEach(action => ParallelHelper.StartChildTask(action));
    }

    private void _DoneCheckin(Task t) {
      _Observe(t);
      _Notify();
    }

    /// <summary>
    /// Two catch levels keep failures apart: the outer one covers building the input, and the inner
    /// one covers the check-in call, after which the object set is queried again through the
    /// helper.
    /// </summary>
    private void _Checkin (CheckinPackage pkg) {
      try {
        var name = pkg.ObjectName;
        var rootOnly = pkg.RootOnly;
        var cid = pkg.Id.ObjectId;

        // Prepare for Checkin

        var idSet = fDfs.CreateIdSetFromId(cid);
        var strategy = _VersionStrategy(pkg);
        var labels = pkg.Labels;
        var opts = _OperationOptions(pkg);
        var content = _FileContent(pkg);
        var input = _InputDataPackage(pkg, idSet, content);

        // Checkin result

        try {
          var checkedIn = fDfs.VersionControlService
            .Checkin(input, strategy, false, labels, opts)
            .DataObjects
            .Select(dob => fDataFactory.CreateDocumentData(dob));

          // Root-only check-ins are added with AddDocs, the rest with AddVdms, matching the
          // relationship profile choice in _OperationOptions.
          if (rootOnly) {
            fContinue.AddDocs(checkedIn);
          }
          else {
            fContinue.AddVdms(checkedIn);
          }

          _Progress(fNls.Emplace(_T("CheckinDone"), name));
        }
        catch (Exception eX) {
          _AddError(eX);
          fHelper.QueryObjects(idSet);
        }
      }
      catch (Exception eX) {
        _AddError(eX);
      }
    }

    // Helpers

    private static FS.VersionStrategy _VersionStrategy(CheckinPackage pkg) {
      // Major gives NEXT_MAJOR, Minor gives NEXT_MINOR, and any other mode keeps SAME_VERSION.
      var result = FS.VersionStrategy.SAME_VERSION;

      if (pkg.VersionMode == CmsVersion.Major) {
        result = FS.VersionStrategy.NEXT_MAJOR;
      }

      else if (pkg.VersionMode == CmsVersion.Minor) {
        result = FS.VersionStrategy.NEXT_MINOR;
      }

      return result;
    }

    private FS.OperationOptions _OperationOptions (CheckinPackage pkg) {
      var result = new FS.OperationOptions {
        CheckinProfile = _CheckinProfile(pkg),
        PropertyProfile = fDfs.PropertyProfile
      };

      // The relationship profile is attached only when more than the root is checked in.
      if (!pkg.RootOnly) {
        result.RelationshipProfile = fDfs.RelationshipProfile;
      }

      return result;
    }

    private static FSP.CheckinProfile _CheckinProfile(CheckinPackage pkg) {
      // The local file is hinted for deletion after check-in, and MakeCurrent follows the
      // package's AsCurrent flag.
      return new FSP.CheckinProfile() {
        DeleteLocalFileHint = true,
        IsCheckinOnlyVDMRoot = pkg.RootOnly,
        MakeCurrent = pkg.AsCurrent
      };
    }

    private static FSC.FileContent _FileContent(CheckinPackage pkg) {
      return new FSC.FileContent() {
        LocalPath = pkg.FromFile,
        RenditionType = FSC.RenditionType.PRIMARY
      };
    }

    private static FS.DataPackage _InputDataPackage(
      CheckinPackage pkg, FS.ObjectIdentitySet idSet, FSC.FileContent content) {
      var result = new FS.DataPackage();

      // The set was built from a single id, so First picks that object; an empty set would throw
      // and land in the outer catch of _Checkin.
      var checkedIn = idSet.Identities.First();
      var dob = new FS.DataObject(checkedIn);
      dob.Contents.Add(content);

      var props = dob.Properties;
      // The package's name and description travel as the object_name and log_entry properties of
      // the data object.
      props.Set("object_name", pkg.ObjectName);
      props.Set("log_entry", pkg.Description);

      result.AddDataObject(dob);

      return result;
    }

    // Implementation

    private string _T(string key) { return "Checkin_" + key; }

    private void _AddError(Exception ex) {
      // DfTwoLines reduces the message, and the wrapper keeps the original exception as its inner
      // exception for the log.
      var msg = ex.Message.DfTwoLines();
      fFailure.Add(new Exception(msg, ex));
    }

    private void _Observe(Task t) {
      try {
        // Only the first inner exception of the task's aggregate is recorded.
        t.ObserveException();
      }
      catch (AggregateException aE) {
        fFailure.Add(aE.InnerException);
      }
    }

    private void _Progress(string msg) {
      var ev = new MessagePosted { Trigger = fTrigger, Message = msg };
      // Publishing is sent to the main thread because this runs on a child task.
      WpfExtensions.InvokeOnMain(() => fPub.Publish(ev));
    }

    private void _Notify() {
      // With any failure, no CheckinDone is attached, but the changes collected so far are still
      // published ahead of the failure event.
      if (fFailure.IsActive) {
        fFailure.Log(fLogger);
        fPub.Publish(fContinue).Publish(fFailure);
        return;
      }

      // On success a pending CheckinDone rides on the changes event, and a cache-update message
      // goes out first; _T turns "UpdateDataCache" into "Checkin_UpdateDataCache" before fNls
      // looks it up.
      fContinue.PendingEvent = new CheckinDone() { Trigger = fTrigger, };

      fPub
        .Publish(new MessagePosted {
          Trigger = fTrigger, Message = fNls[_T("UpdateDataCache")]
        })
        .Publish(fContinue);
    }

    // Members

    private IPublisher fPub;
    private IXLogger fLogger;
    private INls fNls;
    private IFactory fDfs;
    private IDfsHelper fHelper;
    private ICmsDataFactory fDataFactory;
    private string fTrigger;
    /// <summary>
    /// Holds only packages with a local file, materialized as an array during initialization.
    /// </summary>
    private IEnumerable<CheckinPackage> fPackages;
    /// <summary>
    /// Shared by all child tasks, which add their checked-in documents here.
    /// </summary>
    private ObjectsChanged fContinue;
    private OperationFailed fFailure;
  }
}
