/*
 * Fetches the current versions of a set of objects on a background task, optionally transferring
 * their content to a local folder, and reports the exported file paths on the main thread. Process
 * stores the trigger, packages and export folder in fields, then starts _StartExport, which
 * launches _ExportAll as a child task when there is at least one package. _ExportAll requests all
 * objects in one call and records each object id with its local file path in the ExportDone event.
 * Errors at either level go into the OperationFailed event, and _DoneExport and _Notify then
 * publish one of the two events.
 */
namespace DalveRo.DS.Command
{
    using System;
    using System.Collections.Generic;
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
    using Renrilio.Garredex.FS.DataModel.Core.Content;

    internal sealed class Export : IExport
    {
        private IPublisher fPub;
        private IXLogger fLogger;
        private INls fNls;
        private IFactory fDfs;
        private IDfsHelper fHelper;
        private ICmsDataFactory fDataFactory;
        private string fTrigger;
        /// <summary>
        /// The packages and target folder are stored by Process before the task starts and read
        /// later by the worker.
        /// </summary>
        private IEnumerable<ExportPackage> fPackages;
        private string fExportFolder;
        /// <summary>
        /// Maps each exported object id to the local path of its file; it is filled from the worker
        /// and published on success.
        /// </summary>
        private ExportDone fSuccess;
        private OperationFailed fFailure;

        public Export(IPublisher pub,
                      IXLogger logger,
                      INls nls,
                      IFactory dfs,
                      IDfsHelper helper,
                      ICmsDataFactory dataFactory)
        {
            fPub = pub;
            fLogger = logger;
            fNls = nls;
            fDfs = dfs;
            fHelper = helper;
            fDataFactory = dataFactory;
        }
        public void Process(string trigger, IEnumerable<ExportPackage> pkgs, string exportFolder)
        {
            _Initialize(trigger);
            _Prepare(pkgs);
            fExportFolder = exportFolder;
            ParallelHelper
                .StartLongTask(_StartExport)
                .ContinueOnMainThread(_DoneExport);
        }
        private void _StartExport()
        {
            var actions = new List<Action>();
            // With no packages no child task starts, and _Notify later publishes an ExportDone
            // with no entries.
            if (!fPackages.IsEmpty())
            {
                actions.Add(_ExportAll);
            }
            foreach(var act in actions)
            {
                ParallelHelper.StartChildTask(act);
            }
        }
        private void _DoneExport(Task t)
        {
            _Observe(t);
            _Notify();
        }
        private void _ExportAll()
        {
            try
            {
                // All object ids go into one id set, so the objects are fetched in a single
                // service call.
                var rids = fPackages.Select(pkg => pkg.ObjectId);
                var dpk = _Export(rids, true);
                // A null package means _Export has already recorded the error, so nothing is
                // added.
                if (dpk != null)
                {
                    dpk.DataObjects.ForEach(dob =>
                    {
                        var rid = dob.Identity.GetValueAsString();
                        // Only the first content of each object is considered, and only when it is
                        // UCF content with a local path; any other object adds no entry.
                        var ucf = dob.Contents.FirstOrDefault() as UcfContent;
                        if (ucf?.LocalFilePath != null)
                        {
                            fSuccess.Add(rid, ucf.LocalFilePath);
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                _AddError(ex);
            }
        }
        private DataPackage _Export(IEnumerable<string> rids, bool rootOnly = true)
        {
            DataPackage rpk = null;
            // CreateIdSet sits outside the try, so its exceptions reach the catch in _ExportAll
            // instead.
            var idSet = fDfs.CreateIdSet(rids);
            try
            {
                var profile = new OperationOptions
                {
                    ContentProfile = fDfs.ContentProfile,
                    RelationshipProfile = fDfs.RelationshipProfile,
                };

                // Without an export folder, no content transfer profile is set, and GetCurrent
                // runs with only the content and relationship profiles.
                if (fExportFolder.HasValue())
                {
                    profile.ContentTransferProfile = new ContentTransferProfile
                    {
                        TransferMode = ContentTransferMode.UCF,
                        DestinationDirectory = fExportFolder
                    };
                }
                
                rpk = fDfs.VersionControlService.GetCurrent(idSet, profile);
            }
            catch (Exception ex)
            {
                // The error is recorded here and null is returned, so the caller never sees this
                // exception.
                _AddError(ex);
            }
            return rpk;
        }
        private void _Initialize(string trigger)
        {
            fTrigger = trigger;
            fSuccess = new ExportDone
            {
                Trigger = fTrigger,
            };
            fFailure = new OperationFailed
            {
                Trigger = fTrigger,
            };
        }
        private void _Prepare(IEnumerable<ExportPackage> pkgs)
        {
            fPackages = pkgs;
        }
        private string _T(string msg)
        {
            // Builds resource keys with the "Export_" prefix.
            return "Export_" + msg;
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
            act.InvokeOnMain();
        }
        private void _Notify()
        {
            // On failure the error is logged and published, and the collected paths are not
            // published.
            if (fFailure.IsActive)
            {
                fFailure.Log(fLogger);
                fPub.Publish(fFailure);
                return;
            }

            fPub.Publish(fSuccess);
        }
    }
}
