/*
 * Copies one repository object into a target folder on a background task and reports the outcome
 * as an event on the main thread. Process first builds the success and failure events, and then
 * the worker fills them. _Copy sends the copy request and stores the new object's id for
 * selection, while any exception is collected into the failure event instead of escaping. When the
 * task ends, _DoneCopy adds any task-level fault, and _Notify publishes either the failure or the
 * success event, never both.
 */
namespace DalveRo.DS.Command
{
    using System;
    using System.Linq;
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

    internal sealed class Copy : ICopy
    {
        private IPublisher fPub;
        private IXLogger fLogger;
        private INls fNls;
        private IFactory fDfs;
        private IDfsHelper fHelper;
        private ICmsDataFactory fDataFactory;
        private string fTrigger;
        /// <summary>
        /// Success event; _Initialize must create it before the worker runs, because _SetSelection
        /// writes IdToSelect into it.
        /// </summary>
        private CopyHereDone fContinue;
        /// <summary>
        /// Collects the errors from the worker and from the task; its IsActive state decides which
        /// event _Notify publishes.
        /// </summary>
        private OperationFailed fFailure;
        private string fDoneCopyMsg;

        public Copy(IPublisher pub, IXLogger logger, INls nls, IFactory dfs, IDfsHelper helper, ICmsDataFactory dataFactory)
        {
            fPub = pub;
            fLogger = logger;
            fNls = nls;
            fDfs = dfs;
            fHelper = helper;
            fDataFactory = dataFactory;
        }
        public void Process(string trigger, CopyPackage pkg)
        {
            // The events must be reset before the task starts, since the worker and the
            // continuation both read and write these fields.
            _Initialize(trigger, pkg);
            ParallelHelper
                .StartLongTask(() =>
                {
                    _StartCopy(pkg);
                })
                .ContinueOnMainThread(_DoneCopy);
        }
        private void _StartCopy(CopyPackage pkg)
        {
            // Exceptions are recorded rather than rethrown, so the failure reaches subscribers
            // through _Notify.
            try
            {
                _Copy(pkg);
            }
            catch (Exception ex)
            {
                _AddError(ex);
            }
        }
        private void _Copy(CopyPackage pkg)
        {
            var id = pkg.Id;
            var idFrom = fDfs.CreateIdSet(id);
            // Only the first identity of the set is used as the source of the data object passed
            // with the copy.
            var rid = idFrom.Identities.First();
            var idTo = new ObjectLocation
            {
                Identity = fDfs.CreateId(pkg.ToId.ObjectId),
            };
            var dpk = new DataPackage(new DataObject(rid));

            // When copying into the same folder, the copy is renamed so it does not share the
            // source name: "Report" becomes "Report - " followed by the localized suffix text.
            if (pkg.SameFolder)
            {
                dpk.DataObjects.First().Properties.Set<string>("object_name", id.Name + " - " + fNls[_T("Suffix")]);
            }

            var copyProfile = new CopyProfile
            {
                CopyChildrenAsReferences = pkg.VdmChildrenRefs,
                IsCopyOnlyVDMRoot = pkg.VdmRootOnly,
                IsDeepCopyFolders = pkg.DeepCopyFolders,
                IsNonCurrentObjectAllowed = false,
                LeaveAssemblies = true,
                LeaveRelationships = false
            };
            var nprofile = new OperationOptions
            {
                CopyProfile = copyProfile,
                PropertyProfile = fDfs.PropertyIdProfile
            };

            // The response package carries the created copy, which _SetSelection turns into the id
            // to select.
            var response = fDfs.ObjectService.Copy(idFrom, idTo, dpk, nprofile);
            _SetSelection(response);
        }
        private void _SetSelection(DataPackage dpk)
        {
            // FirstOrDefault yields null when the response has no objects, and that null is handed
            // to CreateCmsId unchanged.
            var rdo = dpk.DataObjects.FirstOrDefault();
            fContinue.IdToSelect = fDataFactory.CreateCmsId(rdo);
        }
        private void _DoneCopy(Task t)
        {
            _Observe(t);
            _Notify();
        }
        private void _Initialize(string trigger, CopyPackage pkg)
        {
            fDoneCopyMsg = fNls[_T("DoneCopy")];
            fTrigger = trigger;
            fContinue = new CopyHereDone
            {
                Trigger = fTrigger,
                ToId = pkg.ToId,
            };
            fFailure = new OperationFailed
            {
                Trigger = fTrigger,
            };
        }
        /// <summary>
        /// Builds resource keys for fNls; "DoneCopy" becomes "Clipboard_DoneCopy".
        /// </summary>
        private string _T(string msg)
        {
            return "Clipboard_" + msg;
        }
        private void _AddError(Exception ex)
        {
            // The message is reformatted with DfTwoLines, while the original exception is kept as
            // the inner exception.
            var fex = new Exception(ex.Message.DfTwoLines(), ex);
            fFailure.Add(fex);
        }
        private void _Observe(Task t)
        {
            try
            {
                // A faulted task surfaces here as an AggregateException, and only its first inner
                // exception is added.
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
            // Publishing is marshalled to the main thread so this can be called from the
            // background worker.
            act.InvokeOnMain();
        }
        private void _Notify()
        {
            // On failure the error is logged and published, and the success event is skipped.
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
