/*
 * Creates either a document, by copying a template into a folder, or a new folder object, on a
 * background task, then publishes the result on the main thread. Process sets up an ObjectCreated
 * success event and an OperationFailed event. The worker picks the document or folder path by
 * pkg.AsDocument and stores the converted new object in the success event, while exceptions are
 * gathered into the failure event. After the task, _DoneCreate records task faults. _Notify then
 * publishes either the failure, or a status message followed by the success event carrying a
 * pending CreateDone.
 */
namespace DalveRo.DS.Command
{
    using System;
    using System.Threading.Tasks;
    using System.Linq;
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

    using PS = Renrilio.Garredex.FS.DataModel.Core.Properties.PropertySet;
    using RSL = Renrilio.Garredex.FS.DataModel.Core.ReferenceRelationship;

    internal sealed class Create : ICreate
    {
        private IPublisher fPub;
        private IXLogger fLogger;
        private INls fNls;
        private IFactory fDfs;
        private IDfsHelper fHelper;
        private ICmsDataFactory fDataFactory;
        private string fTrigger;
        /// <summary>
        /// Success event; it holds the folder id from _Initialize and the new object data set by
        /// the worker.
        /// </summary>
        private ObjectCreated fContinue;
        private OperationFailed fFailure;

        public Create(IPublisher pub,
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
        public void Process(string trigger, CreatePackage pkg)
        {
            // The success event takes its folder id from pkg.Folder.Id, while the create calls
            // themselves target pkg.FolderId.
            _Initialize(trigger, pkg.Folder.Id);
            ParallelHelper
                .StartLongTask(() =>
                {
                    _StartCreate(pkg);
                })
                .ContinueOnMainThread(_DoneCreate);
        }
        private void _StartCreate(CreatePackage pkg)
        {
            // Errors from either branch are recorded in fFailure instead of faulting the task.
            try
            {
                if (pkg.AsDocument)
                {
                    _CreateDocument(pkg);
                }
                else
                {
                    _CreateFolder(pkg);
                }
            }
            catch (Exception ex)
            {
                _AddError(ex);
            }
        }
        private void _CreateDocument(CreatePackage pkg)
        {
            // The template id serves both as the copy source and as the identity of the data
            // object that carries the new properties.
            var rtemplate = fDfs.CreateId(pkg.TemplateId);
            var idTemplate = new ObjectIdentitySet(rtemplate);
            var idFolder = new ObjectLocation(fDfs.CreateId(pkg.FolderId));
            var dob = new DataObject(rtemplate);
            var ps = dob.Properties;
            // These properties are sent with the copy in place of the template's values; the
            // compound architecture is always set to the same fixed string.
            ps.Set<string>("object_name", pkg.Name);
            ps.Set<string>("a_content_type", pkg.Format);
            ps.Set<string>("a_category", pkg.Category);
            ps.Set<string>("a_compound_architecture", "XML 1.0/XDM 4.1");
            var dpk = new DataPackage(dob);

            var copyProfile = new CopyProfile
            {
                CopyChildrenAsReferences = false,
                IsCopyOnlyVDMRoot = false,
                IsDeepCopyFolders = true,
                IsNonCurrentObjectAllowed = false,
                LeaveAssemblies = true,
                LeaveRelationships = false
            };
            var nprofile = new OperationOptions
            {
                PropertyProfile = fDfs.PropertyProfile,
                CopyProfile = copyProfile,
            };

            // The returned objects are converted lazily, so FirstOrDefault converts only the first
            // one; when no objects come back, NewData becomes null.
            var rdos = fDfs.ObjectService.Copy(idTemplate, idFolder, dpk, nprofile).DataObjects;
            var cdts = rdos.Select(dob2 => fDataFactory.CreateDocumentData(dob2));
            var cdt = cdts.FirstOrDefault();
            fContinue.NewData = cdt;
        }
        private void _CreateFolder(CreatePackage pkg)
        {
            var dpk = _CreateFolderDataPackage(pkg);
            var profile = new OperationOptions
            {
                PropertyProfile = fDfs.PropertyAllProfile
            };
            // PropertyAllProfile requests all properties of the created folder, which
            // CreateFolderData then converts.
            var rdos = fDfs.ObjectService.Create(dpk, profile).DataObjects;
            var cdts = rdos.Select(dob => fDataFactory.CreateFolderData(dob));
            var cdt = cdts.FirstOrDefault();
            fContinue.NewData = cdt;
        }
        private DataPackage _CreateFolderDataPackage(CreatePackage pkg)
        {
            // The new folder is linked to its parent by a "folder" relationship whose target,
            // pkg.FolderId, plays the "parent" role.
            var relationship = new RSL
            {
                Name = "folder",
                Target = fDfs.CreateId(pkg.FolderId),
                TargetRole = "parent",
            };
            // A fresh id is created here, and pkg.Type sets the object type; only object_name is
            // set in the new property set.
            var dob = new DataObject(fDfs.CreateId(), pkg.Type)
            {
                Relationships = { relationship }
            };
            var ps = new PS();
            dob.Properties = ps;
            ps.Set<string>("object_name", pkg.Name);
            return new DataPackage(dob);
        }
        private void _DoneCreate(Task t)
        {
            _Observe(t);
            _Notify();
        }
        private void _Initialize(string trigger, CmsId folderId)
        {
            fTrigger = trigger;
            fContinue = new ObjectCreated
            {
                Trigger = fTrigger,
                FolderId = folderId,
            };
            fFailure = new OperationFailed
            {
                Trigger = fTrigger
            };
        }
        /// <summary>
        /// Builds resource keys; "UpdateDataCache" becomes "Create_UpdateDataCache".
        /// </summary>
        private string _T(string msg)
        {
            return "Create_" + msg;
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
                // exception is added to fFailure.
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
                Message = msg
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
            if (fFailure.IsActive)
            {
                // On failure the error is logged and published, and neither the status message nor
                // ObjectCreated is sent.
                fFailure.Log(fLogger);
                fPub.Publish(fFailure);
                return;
            }

            // CreateDone is attached to the success event rather than published directly, and it
            // takes the ObjectId that ObjectCreated exposes.
            fContinue.PendingEvent = new CreateDone
            {
                Trigger = fTrigger,
                ObjectId = fContinue.ObjectId
            };

            // Publish returns something that accepts the next Publish, so the status message goes
            // out before the ObjectCreated event.
            fPub
                .Publish(new MessagePosted
                {
                    Trigger = fTrigger,
                    Message = fNls[_T("UpdateDataCache")]
                })
                .Publish(fContinue);
        }
    }
}
