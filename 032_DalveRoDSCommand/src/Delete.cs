/*
 * Deletes one repository object on a background task and then publishes either a DeleteDone or an
 * OperationFailed event on the main thread. _Initialize builds both events before the task starts,
 * including the id to select afterwards. The worker builds a delete profile from the package flags
 * and calls the delete service, catching exceptions into the failure event. _DoneDelete then adds
 * task faults, and _Notify chooses which event to publish.
 */
namespace DalveRo.DS.Command
{
    using System;
    using System.Threading.Tasks;
    using DalveRo.DS.Common;
    using DalveRo.DS.Dfs;
    using DalveRo.Kit.Events;
    using DalveRo.Log;
    using DalveRo.Kit.Async;
    using DalveRo.Kit.Extensions;
    using DalveRo.Kit.Wpf.Extensions;
    using DalveRo.DS.Common.Cms;
    using DalveRo.DS.Common.Events;
    using DalveRo.DS.Common.Packages;
    using Renrilio.Garredex.FS.DataModel.Core;
    using Renrilio.Garredex.FS.DataModel.Core.Properties;
    using Renrilio.Garredex.FS.DataModel.Core.Profiles;

    internal sealed class Delete : IDelete
    {
        private IPublisher fPub;
        private IXLogger fLogger;
        private INls fNls;
        private IFactory fDfs;
        private IDfsHelper fHelper;
        private string fTrigger;
        private DeleteDone fContinue;
        private OperationFailed fFailure;
        private string fDoneDeleteMsg;

        public Delete(IPublisher pub, IXLogger logger, INls nls, IFactory dfs, IDfsHelper helper)
        {
            fPub = pub;
            fLogger = logger;
            fNls = nls;
            fDfs = dfs;
            fHelper = helper;
        }
        public void Process(string trigger, DeletePackage pkg)
        {
            _Initialize(trigger, pkg);
            ParallelHelper
                .StartLongTask(() =>
                {
                    _StartDelete(pkg);
                })
                .ContinueOnMainThread(_DoneDelete);
        }
        private void _StartDelete(DeletePackage pkg)
        {
            try
            {
                var idSet = fDfs.CreateIdSet(pkg.Id);
                var profile = new OperationOptions
                {
                    DeleteProfile = _CreateDeleteProfile(pkg),
                };
                // Any exception here, whether from building the id set or from the service call,
                // goes to fFailure instead of faulting the task.
                fDfs.ObjectService.Delete(idSet, profile);
            }
            catch (Exception ex)
            {
                _AddError(ex);
            }
        }
        private void _DoneDelete(Task t)
        {
            _Observe(t);
            _Notify();
        }
        private void _Initialize(string trigger, DeletePackage pkg)
        {
            fDoneDeleteMsg = fNls[_T("DoneDelete")];
            fTrigger = trigger;
            // The id to select after deletion is built from the object's chronicle id alone: it is
            // passed for both of the first two parts, and the last two are left empty.
            var cid = pkg.Id.ChronicleId;
            fContinue = new DeleteDone
            {
                Trigger = fTrigger,
                Id = pkg.Id,
                FromId = pkg.FromId,
                IdToSelect = new CmsId(cid, cid, "", ""),
            };
            fFailure = new OperationFailed
            {
                Trigger = fTrigger,
            };
        }
        private DeleteProfile _CreateDeleteProfile(DeletePackage pkg)
        {
            // CurrentVersion true limits deletion to the selected versions; false deletes all
            // versions.
            var currentVersion = pkg.CurrentVersion ?
                DeleteVersionStrategy.SELECTED_VERSIONS : DeleteVersionStrategy.ALL_VERSIONS;

            // The flags are checked in the order IsDoc, IsVdm, IsFolder, so the first one set
            // decides the profile; if none is set, the returned profile is null.
            if (pkg.IsDoc)
            {
                return new DeleteProfile
                {
                    VersionStrategy = currentVersion
                };
            }
            else if (pkg.IsVdm)
            {
                // IsDeleteVdm is true unless only the root is to be deleted.
                return new DeleteProfile
                {
                    IsDeleteVdm = !pkg.VdmRootOnly,
                    VersionStrategy = currentVersion
                };
            }
            else if (pkg.IsFolder)
            {
                // Deep deletion of folders, and of VDMs inside them, follows the negated root-only
                // flags, while children in folders are never deep-deleted. For example,
                // FolderRootOnly false and VdmRootOnly true give IsDeepDeleteFolders true and
                // IsDeepDeleteVdmInFolders false.
                return new DeleteProfile
                {
                    IsDeepDeleteChildrenInFolders = false,
                    IsDeepDeleteFolders = !pkg.FolderRootOnly,
                    IsDeepDeleteVdmInFolders = !pkg.VdmRootOnly,
                    VersionStrategy = currentVersion
                };
            }
            else
            {
                return null;
            }
        }
        private string _T(string msg)
        {
            // Builds resource keys; "DoneDelete" becomes "Delete_DoneDelete".
            return "Delete_" + msg;
        }
        private void _AddError(Exception ex)
        {
            var fex = new Exception(ex.Message.DfTwoLines(), ex);
            fFailure.Add(fex);
        }
        private void _Observe(Task t)
        {
            try
            {
                // A faulted task surfaces as an AggregateException, and only its first inner
                // exception is recorded.
                t.ObserveException();
            }
            catch (AggregateException ae)
            {
                fFailure.Add(ae.InnerException);
            }
        }
        private void _Progress(string msg)
        {
            var mp = new MessagePosted
            {
                Trigger = fTrigger,
                Message = msg,
            };
            Action act = () =>
            {
                fPub.Publish(mp);
            };
            // Publishing is marshalled to the main thread so this can run from the background
            // worker.
            act.InvokeOnMain();
        }
        private void _Notify()
        {
            // On failure the error is logged and published, and DeleteDone is skipped.
            if (fFailure.IsActive)
            {
                fFailure.Log(fLogger);
                fPub.Publish(fFailure);
                return;
            }

            fPub.Publish(fContinue);
        }
    }
}
