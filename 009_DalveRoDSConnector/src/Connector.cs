using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using Autofac;
using Autofac.Builder;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Commands;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Common.Packages;
using DalveRo.DS.Common.Queries;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Log;
using DalveRo.Kit.Models;
using Json = DalveRo.DS.Common.Json;

namespace DalveRo.DS.Connector
{    
    [ComVisible(true)]
    [Guid("D211279F-AF11-4318-BF50-317CCE802EAD")]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class Connector : IConnector
    {        
        private IContainer fContainer;
        private IXLogger fLogger;
        private INls fNls;
        private IPubSub fPubSub;
        private dynamic fCore;
        private Configuration fConfig;
        private string fRepoName;
        private int fAdapterId = -1;
        private int fLoggedIn;
        private OperationContext fContext = new OperationContext();
        private ICmsObject fFolder;
        private string fActiveCommand;

        /// <summary>
        /// Convert a resource identifier into a Native Object ID of the resource, by External Resource Manager's (XERM) request
        /// </summary>
        /// <param name="resourceId"> Resource locator of the resource to be converted.</param>
        /// <param name="documentResourceId">Resource locator of the document in which the resource is used, can be null</param>
        /// <returns>Native Object ID of the resource. Used internally by XERM</returns>
        public object ConvertDocResourceIdIntoResourceLocator(string resourceId, string documentResourceId)
        {
            var currentMethod = MethodBase.GetCurrentMethod().Name;
            if (_IsDocumentId(resourceId))
            {
                return _CreateResourceLocator(resourceId);
            }

            if (_IsDrl(resourceId))
            {
                var drl = new Drl(resourceId);
                if (drl.IsValid) {
                    // -1 passes through to the adapter id in _CreateResourceLocator.
                    return _CreateResourceLocator(drl.Locator, -1);
                }
                fLogger.Error("Invalid drl - {0}, {1}".With(resourceId, currentMethod));
            }
            else
            {
                var rid = new ResourceId(resourceId);
                var docRid = new ResourceId(documentResourceId);
                // A valid id with no path part is turned into a locator built from the document's
                // path alone.
                if (rid.IsValid && !rid.Path.HasValue())
                {
                    return _CreateResourceLocator(rid.ToLocator(docRid?.Path));
                }            
                var path = rid.Path;                
                // A path that does not exist locally and belongs to a document id is resolved
                // against the folder of that document's cached file.
                if (_IsDocumentId(docRid.Path) && !path.FileExists())
                {
                    // repo/q/r --> C:/abc.xml#relation
                    var refpath = _FindFilePath(docRid);
                    if (refpath.HasValue())
                    {
                        // Path.Combine returns the second argument unchanged when it is rooted, so
                        // an absolute path is kept as it is.
                        path = Path.Combine(Directory.GetParent(refpath).FullName, path);
                        if (!path.FileExists())
                        {
                            // Note: in topic/context.cmp, the path in drl containing &apos; and &amp; of the actual path turning out to be '  and & 
                            path = path.Replace("&apos;", "'").Replace("&amp;", "&");
                        }
                    }
                }
                // An empty path means there is nothing to look up, so null is returned with no
                // error logged.
                if (!path.HasValue())
                {
                    return null;
                }

                var oid = _FindObjectId(path);
                if (oid.HasValue())
                {
                    return _CreateResourceLocator(rid.ToLocator(oid));   
                }

                fLogger.Error("Cannot resolve - {0}, {1}".With(resourceId, currentMethod));
            }
            return null;
        }

        /// <summary>
        /// Internalize a resource locator or a drl
        /// </summary>
        /// <param name="resourceId">Resource Locator or Thumbnail Drl</param>
        /// <param name="documentResourceId"></param>
        /// <returns>Thumbnail Drl</returns>
        public string InternalizeResourceId(string resourceId, string documentResourceId)
        {
            if (Drl.Recognize(resourceId))
            {
                return new Drl(resourceId).XmlValue;
            }

            var rid = new ResourceId(resourceId);
            // Only a valid id whose path is an object id becomes a drl in the connected
            // repository. Anything else is returned as given.
            if (rid.IsValid && _IsObjectId(rid.Path))
            {
                var drl = new Drl(fRepoName, rid.Path, rid.Anchor);
                return drl.XmlValue;
            }            
            return resourceId;
        }

        /// <summary>
        /// Convert a resource identifier (or a CRCL partial resource locator) into a resource identifier used when interacting with a document (note that this was formerly called GetEditedResourceId())
        /// 
        /// </summary>
        /// <param name="resourceId">the resource Id to be converted</param>
        /// <returns>the resource Id of the object to be used in a XML document, usually this is the same as the path portion of the given resource identifier, will return null on error</returns>
        public string NormalizeToDocResourceId(string resourceId)
        {
            return new ResourceId(resourceId).Path;
        }

        /// <summary>
        /// Find the latest version of a resource
        /// 
        /// </summary>
        /// <param name="resourceId"/>a drl
        /// <returns>drl of the latest version resource</returns>
        public string GetLatestResourceId(string resourceId)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Find the chronicle version of a resource
        /// 
        /// </summary>
        /// <param name="resourceId"/>a drl
        /// <returns>If successfull, the chronicle/alt drl, otherwise, null</returns>
        public string GetChronicleResourceId(string resourceId)
        {
            var rid = new ResourceId(resourceId);
            var query = new FindChronicleId
            {
                ObjectId = rid.Value
            };
            fPubSub.Publish(query);
            return query.ChronicleId;
        }

        /// <summary>
        /// Obtain editing access to the resource 
        /// 
        /// </summary>
        /// <param name="resourceId"/>drl of the resource
        /// <returns>If successful, a (possibly new) drl to be used to reference the resource for editing, otherwise, null. Note that the new drl points to the local copy</returns>
        public string DoCheckOut(string resourceId, bool getLatest)
        {
            var newResourceId = string.Empty;
            if (!_EnsureLogin()) {
                return newResourceId;
            }

            // if the doc itself, the underlying architect doc has already come into existence,
            // so no need to do anything
            ResourceId rid = new ResourceId(resourceId);
            // An editing copy that already exists means the checkout is done, so the same id is
            // returned.
            if (_FindEditingPath(rid).HasValue())
            {
                return resourceId;
            }

            // regular file
            if (_IsRelationId(rid.Path))
            {
                // maybe, we've got a file fetched, if so, checkout it to initialize a fresh editing copy
                string rurl = fContext.FindResourceId(rid.Path);
                if (rurl != null)
                {
                    var crid = new ResourceId(rurl);
                    if (_FindEditingPath(crid).HasValue())
                    {
                        return rurl;
                    }
                }
            }

            // .cmp gfx, .cfg, architect specifics, etc.
            var package = new CheckoutPackage(_FetchObjectInfo(rid.Path, resourceId));
            var checkout = new Checkout(new [] { package });            
            SubscriptionToken token = null;
            // Only a CheckoutDone event sets the result. Any other pending event leaves
            // newResourceId empty, and an empty string is what the caller gets back on failure.
            Action<IPendingEvent> handler = (e) => {
                if (e is CheckoutDone) {
                    newResourceId = e.ObjectId;
                }
            };
            try {
                // The subscription is made before Publish so a completion event raised during
                // Publish reaches the handler. The result is read as soon as Publish returns.
                token = fPubSub.SubscribeOne(handler);
                fPubSub.Publish(checkout);
            } catch (Exception ex) {
                fLogger.Error(ex);
            } finally {
                // The unsubscribe sits in finally so a failed Publish does not leave the handler
                // attached to later checkouts. If SubscribeOne itself throws, token is still null
                // when it reaches here.
                fPubSub.Unsubscribe<IPendingEvent>(token);
            }

            return newResourceId;
        }
        
        /// <summary>
        /// Release a check out
        /// 
        /// </summary>
        /// <param name="resourceId"/>drl of the resource to release
        /// <returns>If successful, return the now-read-only (filepath) drl of the resource, otherwise null.</returns>
        public string DoCheckIn(string resourceId, bool keepLock)
        {
            var newResourceId = string.Empty;
            if (!_EnsureLogin()) {
                return newResourceId;
            }

            ResourceId rid = new ResourceId(resourceId);
            ICmsObject cmsObj = _FindObject(rid);            
            string path = _FindEditingPath(rid);
            var package = new CheckinPackage(cmsObj, path) { SkipPreview = true };
            var oinfo = _FindObjectInfo(path);
            // When the object has descendants, the whole tree goes in the package, which is then
            // frozen so the setting cannot change.
            if (oinfo != null && oinfo.HasDescendant)            
            {
                package.RootOnly = false;
                package.Freeze();
            }

            var checkin = new Checkin(new[] { package });
            SubscriptionToken token = null;
            Action<IPendingEvent> handler = (e) => {
                if (e is CheckinDone) {
                    newResourceId = e.ObjectId;
                }
            };
            try {
                token = fPubSub.SubscribeOne(handler);
                fPubSub.Publish(checkin);
            } catch (Exception ex) {
                fLogger.Error(ex);
            } finally {
                fPubSub.Unsubscribe<IPendingEvent>(token);
            }

            return newResourceId;
        }

        /// <summary>
        /// Cancel the current session of editing
        /// 
        /// </summary>
        /// <param name="resourceId"/>drl of the resource to be reverted
        /// <returns>if successful, a repeat of the drl of the underlying latest version of the resource if the input drl was a file resource, otherwise, the same as input resource id, null on error</returns>
        public string RevertCheckOut(string resourceId)
        {
            var newResourceId = string.Empty;
            if (!_EnsureLogin()) {
                return newResourceId;
            }

            ResourceId rid = new ResourceId(resourceId);
            ICmsObject cmsObj = _FindObject(rid);
            string path = _FindEditingPath(rid);
            var package = new RevertPackage(cmsObj);
            var oinfo = _FindObjectInfo(path);
            // Descendant handling matches DoCheckIn, so reverting covers the same set of objects
            // that check-in would.
            if (oinfo != null && oinfo.HasDescendant)
            {
                package.RootOnly = false;
                package.Freeze();
            }

            var revert = new CancelCheckout(new[] { package });
            SubscriptionToken token = null;
            Action<IPendingEvent> handler = (e) => {
                if (e is CancelCheckoutDone) {
                    newResourceId = e.ObjectId;
                }
            };
            try {
                token = fPubSub.SubscribeOne(handler);
                fPubSub.Publish(revert);
            } catch (Exception ex) {
                fLogger.Error(ex);
            } finally {
                fPubSub.Unsubscribe<IPendingEvent>(token);
            }

            return newResourceId;
        }

        /// <summary>
        /// Obtain a read-only (cached) copy of the resource. 
        /// </summary>
        /// <param name="resourceId"/>drl of the resource to fetch
        /// <param name="getLatest"/>a hint, in some implementation, such as EDITLIVE! CMS, it means the latest version of the resource
        /// <param name="getDependents"/>merge and include all resources referenced by the file resource pointed to by the drl, like a properly prepared XML external entity whose locator is drl input resource id returned by XERM's MergeDependents API.
        /// <returns>A (possibly new) drl to reference the cached copy of the resource, or null on error. Note that the new drl points to a local resource</returns>
        public string DoFetch(string resourceId, bool getLatest, bool getDependents)
        {
            var newResourceId = string.Empty;
            if (!_EnsureLogin()) {
                return newResourceId;
            }

            ResourceId rid = new ResourceId(resourceId);
            // A mapping recorded earlier in the operation group context short-circuits the fetch.
            // A null from the lookup becomes empty, so HasValue decides.
            newResourceId = fContext.FindResourceId(rid.Path) ?? string.Empty;
            if (newResourceId.HasValue())
            {
                return newResourceId;
            }

            // Dependents are fetched only while one of these three commands is active. For any
            // other command, getDependents is ignored.
            var deeper = fActiveCommand == "ViewVdm" ||
                         fActiveCommand == "ViewVdmRemote" ||
                         fActiveCommand == "StartDrag";
            var package = new FetchPackage(rid.Path, true, getLatest, resourceId)
            {
                WithDependents = deeper ? getDependents : false,
                FromRemote = fActiveCommand == "StartDrag" &&
                             getDependents, // only, acexplorer's "Insert Merged" will drive this to be true
            };
            var fetch = new Fetch(new[] { package });            
            SubscriptionToken token = null;
            Action<FetchDone> handler = (e) => {
                // Cache mappings are recorded only when the cache is valid. The object id is taken
                // even from an invalid cache, so the caller still gets a value.
                if (!e.InvalidCache) {
                    e.Cache.ForEach(kv => {
                        fContext.RecordResourceIdMapping(kv.Key, kv.Value);
                    });
                }
                newResourceId = e.ObjectId;                
            };
            try {
                token = fPubSub.SubscribeOne(handler);
                fPubSub.Publish(fetch); 
            } catch (Exception ex) {
                fLogger.Error(ex);
            } finally {
                // This handler was subscribed as FetchDone, so it must be unsubscribed under the
                // same type.
                fPubSub.Unsubscribe<FetchDone>(token);
            }
 
            return newResourceId;
        }

        /// <summary>
        /// Find out when, in operation stack, if a resource is checked-out by a user.
        /// 
        /// </summary>
        /// <param name="resourceId"/>drl of the resource to fetch lock status
        /// <returns>lock holder's account</returns>
        public string GetLockingAccount(string resourceId)
        {
            var lockOwner = string.Empty;
            if (!_EnsureLogin()) {
                return lockOwner;
            }

            return _QueryLockOwner(resourceId);
        }

        /// <summary>
        /// Same as IConnector::GetLockingAccount(), but only tell caller whether lock status is -1(Locked), 0(Freed), 1(lockedBySomeoneElse)
        /// </summary>
        /// <param name="resourceId"></param>
        /// <returns></returns>
        public int GetLockStatus(string resourceId)
        {
            int status;
            // Relation ids ask the repository for the lock state, where -1 means locked, 1 means
            // locked remotely and 0 means free. Other ids count as locked (-1) only when a local
            // editing copy exists on disk.
            if (_IsRelationId(resourceId))
            {             
                string lockOwner = _QueryLockOwner(resourceId);
                var query = new QueryLockStatus {
                    LockOwner = lockOwner
                };
                fPubSub.Publish(query);
                switch (query.CmsLock)
                {
                    case CmsLock.MyLock:
                        status = -1;
                        break;
                    case CmsLock.RemoteLock:
                        status = 1;
                        break;
                    default:
                        status = 0;
                        break;
                }
            }
            else
            {
                // get whether the resource contains local mod
                var rid = new ResourceId(resourceId);
                string editTimeFilePath = _FindEditingPath(rid);
                status = editTimeFilePath.HasValue() && editTimeFilePath.FileExists() ? -1 : 0;
            }
            return status;
        }

        private ICmsObject _FetchObjectInfo(string rid, string display)
        {
            ICmsObject obj = null;
            var fetch = new Fetch(new[] {
                new FetchPackage(rid, withContent:false, current:true, display:display)
            });
            SubscriptionToken token = null;
            Action<FetchDone> handler = (e) => {
                obj = e.Object;
            };
            try {
                token = fPubSub.SubscribeOne(handler);
                fPubSub.Publish(fetch); 
            } catch (Exception ex) {
                fLogger.Error(ex);
            } finally {
                fPubSub.Unsubscribe<FetchDone>(token);
            }
            return obj;
        }

        private string _QueryLockOwner(string resourceId)
        {
            string lockOwner = string.Empty;
            var rid = new ResourceId(resourceId);
            var fetch = new Fetch(new[] {
                new FetchPackage(rid.Path, withContent:false, current:true, display:"")
            });
            SubscriptionToken token = null;
            // Fetching a relation also records its mapping, so later calls to DoFetch and
            // GetCachedFilePath can resolve it without another fetch.
            Action<FetchDone> handler = (e) => {
                lockOwner = e.LockOwner;
                if (_IsRelationId(rid.Path))
                {
                    // could be either mapping of xrmi/rmi or drl to relation
                    fContext.RecordResourceIdMapping(rid.Path, e.ObjectId);
                }
            };
            try {
                token = fPubSub.SubscribeOne(handler);
                fPubSub.Publish(fetch); 
            } catch (Exception ex) {
                fLogger.Error(ex);
            } finally {
                fPubSub.Unsubscribe<FetchDone>(token);
            }
            return lockOwner;
        }

        /// <summary>
        /// Request this connecter to be placed into the state where the SetupOperationGroup API can be called.
        /// 
        /// </summary>
        /// <param name="instanceLocation"/>path of the CCMS XML connector configuration and plugin area for this instance of CCMS, i.e. the value of the $ccmsPluginInstDir variable.
        /// <param name="configLocation"/>path to the directory for this installation of the ccms, i.e. the $ccmsPluginDir variable.
        /// <param name="privateData"/>an opaque string, ignored.
        /// <returns>the connector may possibly implement the configuration later than this call, hence return this as always.</returns>
        public IConnector Configure(string instanceLocation, string configLocation, string privateData)
        {
            return this;
        }

        /// <summary>
        /// Set up the external resource manager
        /// Called when Configure is done 
        /// </summary>
        /// <param name="configLocation"/>path to the directory for this installation of the CCMS (same as CCMSPluginDir)
        /// <returns>True, if the ERM is fully configured and ready for use. Otherwise False</returns>
        public bool ConfigureAdapter(string configLocation)
        {
            return _Config(configLocation);
        }

        /// <summary>
        /// Called by adapter8x to request the CCMS to do post configure operation after CCMS has changed the config settings.
        /// </summary>
        /// <param name="configLocation"></param>
        /// <returns></returns>
        public bool Reconfig(string configLocation)
        {
            // Subscribers are reset before reloading so that they pick up the new settings.
            fPubSub.Publish(new ResetApp());
            return _Load(); 
        }

        /// <summary>
        /// Gets or sets the path to connector configuration 
        /// </summary>        
        private bool _Config(string configLocation)
        {
            var configFilePath = Path.Combine(configLocation, "dalvero_dfs.xml");
            if (fConfig != null)
            {
                fConfig.Dispose();                
            }
            // Any previous configuration is disposed first so that only one Configuration instance
            // is ever live. It gets a clone of the bus: disposing it purges only its own
            // subscriptions, not the connector's.
            fConfig = new Configuration(fPubSub.Clone(), fNls, configFilePath);
            return _Load();
        }

        private bool _Load()
        {
            var ok = fConfig.Load();
            // Subscribers hear about the configuration even when Load fails. The Load result is
            // returned as-is.
            var configured = new ConnectorConfigured().CloneFrom(fConfig);
            fPubSub.Publish(configured);
            return ok;
        }

        /// <summary>
        /// The host objects are cast with 'as', so a wrong type becomes null rather than throwing.
        /// </summary>
        internal void Connect(object logger, object eventBus, object images, object nls)
        {
            _Wire(logger as IXLogger, eventBus as IEventAggregator, images as IImages, nls as INls);
            _Initialize();
            _Subscribe();
        }

        private static Regex OBJECT_ID_REGEX = new Regex("^[A-Fa-f0-9]+$");

        private void _Handle(StartCommand cmd)
        {
            // The active command is tracked because DoFetch's dependent and remote options depend
            // on it. CommandDone clears it.
            fActiveCommand = cmd.Action;
        }

        private void _Handle(CommandDone e)
        {
            fActiveCommand = null;
        }

        private void _Wire(IXLogger logger, IEventAggregator eventBus, IImages images, INls nls)
        {
            var builder = new ContainerBuilder();
            // ExternallyOwned keeps the container from disposing instances that the host passed
            // in.
            builder.RegisterInstance(logger).As<IXLogger>().ExternallyOwned();
            builder.RegisterInstance(eventBus).As<IEventAggregator>().ExternallyOwned();            
            builder.RegisterInstance(nls).As<INls>().ExternallyOwned();
            builder.RegisterType<PubSub>().As<IPubSub>();
            fContainer = builder.Build(ContainerBuildOptions.None);
        }

        private void _Initialize()
        {            
            fLogger = fContainer.Resolve<IXLogger>();
            fNls = fContainer.Resolve<INls>();
            fPubSub = fContainer.Resolve<IPubSub>();
        }

        private void _Subscribe()
        {
            fPubSub.Subscribe(new Action<RepositoryConnected>(_Handle))
                   .Subscribe(new Action<StartOperationGroup>(_Handle))
                   .Subscribe(new Action<StopOperationGroup>(_Handle))
                   .Subscribe(new Action<CreateDocReady>(_Handle))
                   .Subscribe(new Action<StartCommand>(_Handle))
                   .Subscribe(new Action<CommandDone>(_Handle));
        }

        private string _T(string name) {
            return "Connector_{0}".With(name);
        }

        public object ShowChooserWithContextEx(long task, object mimeTypes, object resourceRoles, bool multipleSelection, 
                                               string documentResourceId, string hintString, object hintLocator)
        {
            string result = null;
            if (!_EnsureLogin()) {
                return null;
            }

            // ChooserTask.Convert's result picks the dialog title, while the raw task value picks
            // the action. A task with no case here gets no dialog and an empty selection.
            var chooserTask = ChooserTask.Convert(task, (dynamic)mimeTypes);
            string title = _Title(chooserTask);
            switch (task)
            {
                case ChooserTask.DownloadImage:
                    result = _SelectDocument(title);
                    break;

                case ChooserTask.CreateContentReference:
                    result = _Create(title);
                    break;

                case ChooserTask.Import:
                    result = _SelectDocument(title);
                    break;

                case ChooserTask.DisplayUri:
                    _Explore();
                    break;
            }

            // must return an XERM resource selection basic results, which can be null
            return _CreateSelectionBasicResult(result);
        }

        public void ShowDocumentProperties(string resourceId)
        {
            var rid = new ResourceId(resourceId);
            ICmsObject cmsObj = _FindObject(rid);
            if (cmsObj != null)
            {
                var package = new PropertiesPackage {
                    Object = cmsObj
                };
                fPubSub.Publish(new Properties {
                    Package = package
                });
            }            
        }

        private void _Handle(CreateDocReady e)
        {
            fFolder = e.Folder;
        }

        private string _Title(long task)
        {
            switch (task)
            {
                case ChooserTask.DownloadImage:
                    return fNls[_T("DlgTitleOpen")];
                case ChooserTask.CreateContentReference:
                    return fNls[_T("DlgTitleCreate")];
                case ChooserTask.Import:
                    return fNls[_T("DlgTitleSelectFile")];
                case ChooserTask.DisplayUri:
                    return fNls[_T("DlgTitleSelectFile")];
                case ChooserTask.ElementWithContentReference:
                    return fNls[_T("DlgTitleElementWithContentReference")];
                case ChooserTask.ContentReference:
                    return fNls[_T("DlgTitleContentReference")];
                case ChooserTask.CrossReference:
                    return fNls[_T("DlgTitleCrossReference")];
                case ChooserTask.FileReference:
                    return fNls[_T("DlgTitleFileReference")];
                case ChooserTask.RelatedLinkToTopic:
                    return fNls[_T("DlgTitleRelatedLinkToTopic")];
                case ChooserTask.RelatedLinkToFile:
                    return fNls[_T("DlgTitleRelatedLinkToFile")];
                case ChooserTask.ImageReference:
                    return fNls[_T("DlgTitleImageReference")];
                case ChooserTask.ObjectReference:
                    return fNls[_T("DlgTitleObjectReference")];
                case ChooserTask.FigureWithTitle:
                    return fNls[_T("DlgTitleFigureWithTitle")];
                case ChooserTask.TopicReference:
                    return fNls[_T("DlgTitleTopicReference")];
                case ChooserTask.MapReference:
                    return fNls[_T("DlgTitleMapReference")];
                case ChooserTask.GlossaryReference:
                    return fNls[_T("DlgTitleGlossaryReference")];
                default:
                    return fNls[_T("DlgTitleSelectFile")];
            }            
        }

        private string _SelectDocument(string title)
        {
            string resourceId = null;
            var cmsCommand = new SelectDocument {
                Title = title,
                Fields = fConfig.ResmanObjectListFields
            };
            SubscriptionToken token = null;
            Action<SelectDone> handler = (e) => {
                resourceId = e.ObjectId;
            };
            try {
                _Select(ref token, cmsCommand, handler);
            } catch (Exception ex) {
                fLogger.Error(ex);
            } finally {
                // The token is null when SubscribeOne threw, so only a real subscription is
                // removed.
                if (token != null) {
                    fPubSub.Unsubscribe<SelectDone>(token);
                }
            }
            return resourceId;
        }

        private ICmsObject _SelectFolder()
        {
            ICmsObject folder = null;
            var cmd = new SelectFolder {
                Title = fNls[_T("DlgTitleSelectFolder")],
                Fields = fConfig.ResmanObjectListFields
            };            
            SubscriptionToken token = null;
            Action<SelectDone> handler = (e) => {
                folder = e.Container;
            };
            try {
                _Select(ref token, cmd, handler);
            } catch (Exception ex) {
                fLogger.Error(ex);
            } finally {
                if (token != null) {
                    fPubSub.Unsubscribe<SelectDone>(token);
                }
            }
            return folder;
        }

        private void _Select<TEvent>(ref SubscriptionToken token, TEvent @event, Action<SelectDone> handler)
        {
            token = fPubSub.SubscribeOne(handler);
            fPubSub.Publish(@event);
        }

        private string _Create(string title)
        {
            string resourceId = null;
            ICmsObject newObj = null;
            // A folder supplied through CreateDocReady is used once and is cleared in finally,
            // whatever the outcome. Without one, the user is asked to choose a folder.
            var cmsObj = fFolder ?? _SelectFolder();
            if (cmsObj == null) {
                return resourceId;
            }

            SubscriptionToken token = null;
            Action<CreateDone> handler = (e) => {
                resourceId = e.ObjectId;
                newObj = e.Object;
            };
            try {
                token = fPubSub.SubscribeOne(handler);
                var package = new CreatePackage(cmsObj, asDocument:true);
                fPubSub.Publish(new Create(package));
                // Properties are shown only when the package asks for it and a CreateDone event
                // returned an object during Publish.
                if (package.EditProperties && newObj != null) {
                    fPubSub.Publish(new Properties { 
                        Package = new PropertiesPackage { Object = newObj }
                    });
                }
            } catch (Exception ex) {
                fLogger.Error(ex);
            } finally {
                fFolder = null;
                if (token != null) {
                    fPubSub.Unsubscribe<CreateDone>(token);
                }
            }
            return resourceId;
        }

        private void _Explore()
        {
            var query = new QueryResman();
            fPubSub.Publish(query);
            fPubSub.Publish(new Explore {
                FromWhere = query.SelectedFolderPath
            });
        }

        public sealed class Connectable : IConnectable
        {
            internal Connector Connector { get; set; }

            public void Connect(object logger, object eventBus, object images, object nls)
            {
                Connector.Connect(logger, eventBus, images, nls);
            }
        }

        public IConnectable AsConnectable()
        {
            return new Connectable { Connector = this } ;
        }

        public string DoAction(string args)
        {            
            // Bad JSON or a failed action is logged and returned as an empty string, so no
            // exception reaches the COM caller.
            try {
                dynamic data = DalveRo.DS.Common.Json.ToObject<object>(args);
                return _DoAction(data);
            } catch (Exception e) {
                fLogger.Error(e);                
            }
            return string.Empty;
        }

        private void _Handle(StartOperationGroup e)
        {
            _StartOperationGroupService();
        }

        private void _Handle(StopOperationGroup e)
        {
            _StopOperationGroupService();
        }

        /// <summary>
        /// Unknown tasks, and tasks that return nothing, give back an empty string.
        /// </summary>
        private string _DoAction(dynamic args)
        {
            string cmd = (string)args.task;
            switch(cmd)
            {
                case "--get-lock-status-by-path":
                    return _QueryLockStatusByFilePath((string)args.filepath);

                case "--start-operation-group":
                    _StartOperationGroupService();
                    break;

                case "--end-operation-group":
                    _StopOperationGroupService();
                    break;

                case "--make-drl":
                    return _MakeDrl((string)args.objectId);

                case "--export-all":
                    return _ExportAll((string)args.objectId, (string)args.folder);
                
                default:
                    break;
            }
            return string.Empty;
        }
                
        private void _StartOperationGroupService()
        {
            var methodName = MethodBase.GetCurrentMethod().Name;
            fLogger.Debug(methodName);
            fContext.Start();
        }

        private void _StopOperationGroupService()
        {
            var methodName = MethodBase.GetCurrentMethod().Name;
            fLogger.Debug(methodName);
            fContext.Reset();
        }

        private string _QueryLockStatusByFilePath(string filepath)
        {
            var query = new FindObjectInfo {
                FilePath = filepath
            };            
            fPubSub.Publish(query);
            // With no object id found the status stays 0. Otherwise -1 means locked and 1 means
            // locked remotely.
            var lockStatus = 0; // Freed
            if (query.ObjectId.HasValue()) {
                switch(query.Lock) {
                    case CmsLock.MyLock:
                        lockStatus = -1;
                        break;
                    case CmsLock.RemoteLock:
                        lockStatus = 1;
                        break;
                    default:
                        break;
                }
            }            
            return Json.ToString(new { result = lockStatus });
        }

        private string _MakeDrl(string oid)
        {            
            return new Drl(fRepoName, oid).XmlValue;
        }

        private string _ExportAll(string oid, string folderName)
        {
            dynamic ret = new { path = string.Empty, folder = string.Empty   };
            string folder = string.Empty;
            // Only the "Checkout" folder name is resolved, to the cache's checkout folder. Any
            // other name exports with an empty folder.
            if (folderName == "Checkout")
            {
                var itemFolder = new QueryCacheInfo();
                fPubSub.Publish(itemFolder);
                folder = itemFolder.CheckoutFolder;
            }

            var package = new ExportPackage(oid);
            var export = new Export(new[] { package }) {
                Folder = folder
            };            
            SubscriptionToken token = null;
            Action<ExportDone> handler = (e) => {
                ret = new { path = e.NewObjectId, folder = e.FilePath };
            };
            try {
                token = fPubSub.SubscribeOne(handler);
                fPubSub.Publish(export);
            } catch (Exception e) {
                fLogger.Error(e);
            } finally {
                // This removes an IPendingEvent subscription, which is not the ExportDone type the
                // handler was subscribed with.
                fPubSub.Unsubscribe<IPendingEvent>(token);
            }
            return Json.ToString(ret);
        }
        
        private object _CreateResourceLocator(string resourceId, int instanceId = -1)
        {
            // -1 means the adapter instance id set through SetAdapterInstanceId. Any other value,
            // such as -2, is passed through unchanged.
            return fCore.createCRresourceLocator(resourceId, instanceId == -1 ? fAdapterId : instanceId);
        }

        private object _CreateTotalResourceLocation(string resourceId, string filepath)
        {
            var seloid = _CreateResourceLocator(resourceId);
            // The file path locator is created with instance id -2 rather than the adapter id.
            var sel = _CreateResourceLocator(filepath, -2);
            return fCore.createTotalResourceLocation(seloid, sel, true);
        }

        private object _CreateSelectionBasicResult(string result)
        {            
            return result.HasValue() ? 
                            _CreateSelectionBasicResult(new [] { result })
                            :
                            _CreateSelectionBasicResult((IEnumerable<string>)null);                    
        }

        private object _CreateSelectionBasicResult(IEnumerable<string> resultStrings = null)
        {
            dynamic rl = fCore.createListOfStrings();
            if (resultStrings != null) {
                // Null and empty entries are dropped. A null list gives back an empty selection.
                foreach (var s in resultStrings.Where(s => !string.IsNullOrEmpty(s))) {
                    rl.add(s);
                }
            }
            return fCore.createSelectionBasicResult(null, rl);
        }
        
        private object _ConvertStringsToResourceRoles(IEnumerable<string> strings)
        {
            var resourceRoles = fCore.createListOfStrings();
            strings.ForEach(s => {
                resourceRoles.add(s);
            });
            return resourceRoles;
        }

        private static ResourceId _ToResourceId(dynamic resourceLocator)
        {
            return new ResourceId(resourceLocator.resourceId);
        }

        /// <summary>
        /// Only 0 maps to View. Any other value, including -1 and 1, maps to Edit.
        /// </summary>
        private static OpenMode _ToOpenMode(long openFor) {              
            return openFor == 0 ? OpenMode.View : OpenMode.Edit;
        }

        public bool CanRecoverFromPseudoLocator(object pseudoLocator)
        {
            if (pseudoLocator == null) {
                return false;
            }
            
            var rid = _ToResourceId(pseudoLocator);
            // Recovery is possible only when the locator's path is a local file that maps back to
            // a repository object id.
            if (!File.Exists(rid.Path)) {
                return false;
            }

            var oid = _FindObjectId(rid);
            return !string.IsNullOrEmpty(oid);
        }

        public object RecoverLocatorFromPseudoLocator(object pseudoLocator)
        {
            if (pseudoLocator == null) {
                return null;
            }

            var rid = _ToResourceId(pseudoLocator);
            var oid = _FindObjectId(rid);
            return _CreateResourceLocator(rid.ToLocator(oid));
        }

        public object PrepareToOpenResource(object resourceLocator, bool getLatest, bool getDependents, long openFor)
        {
            if (!_EnsureLogin()) {
                return null;
            }

            var rid = _ToResourceId(resourceLocator);
            var path = rid.Path;
            // A resource that is already a local file is opened directly, with no checkout or
            // fetch.
            if (File.Exists(path)) {
                return _CreateTotalResourceLocation(rid.Value, path);
            }

            if (!path.HasValue()) {
                return null;
            }
                        
            return _PrepareToOpenResource(getLatest, getDependents, openFor, rid);
        }

        

        public string GetCachedFilePath(string resourceId, bool openForEdit)
        {
            /*
            To say a few words of note: 
                (1) all implementation shouldn't cache file. (Only DDS Home implementation caches its filepath at o_editedFilesIndex() for a certain amount of time for the sake of text editor)
                (2) Fetch-ware system that wants to prevent the possiblity of a phonomenon called "cached copy vanished" should return a filepath with some special tag, like suffix .external  
                    so that its fetch-ware-managed fetch service will recognize and check for integrity and thereby do a Fetch if necessary.
                (3) For .cmp, the actual fetching has to be done (fetching the depedencies)
            */
            int pos = 0;
            string rc = string.Empty;
            if (!_EnsureLogin()) {
                return rc;
            }

            // pos counts the audit steps, 0, 1, 2, so that the debug log shows how far one call
            // got.
            _AuditGetCachedFilePath(pos++, resourceId, openForEdit);

            // A relation id is first mapped to the resource id fetched earlier in this operation
            // group. Any other id is looked up as it was given.
            string rurl = resourceId;
            if (_IsRelationId(rurl))
            {                
                rurl = fContext.FindResourceId(resourceId);
                if (!rurl.HasValue())
                {
                    // can only be xrmi of relation or its dependents, which means that the
                    // API GetCachedFilePath must have been called
                    // without GetDownloadedFile, which is an undefined behavior. Hence,
                    // here we do a Fetch to remedy this wrong adapter coding practice.                    
                    rurl = DoFetch(resourceId, true, false);
                }
                else
                {
                    _AuditGetCachedFilePath(pos++, rurl, openForEdit);
                }
            }

            // caller (connector8x) will handle cached copy integrity monitor, in my
            // case invoking Fetch, 20 sec after the initial fetch, if there's a whatsoever cache status
            // change the Fetch will return non-null value
            rc = _GetCachedFilePath(rurl, openForEdit);
            // A read-only copy that has gone from the cache is fetched once more and looked up
            // again. An editing lookup that comes back empty is returned empty, with no retry.
            if (!rc.HasValue() && !openForEdit)
            {
                // cache was brawned out, redo Fetch to get the filepath and return it
                rurl = DoFetch(resourceId, true, false);
                rc = _GetCachedFilePath(rurl, openForEdit);
            }
            _AuditGetCachedFilePath(pos++, rurl, openForEdit, rc);

            return rc;
        }

        private object _PrepareToOpenResource(bool getLatest, bool getDependents, long openFor, ResourceId rid)
        {
            // Consult whether external resource manager has recorded this ticket, if so fetch it from there
            var path = fContext.FindFetchResult(rid.Path);
            if (path.HasValue()) {
                return _CreateTotalResourceLocation(rid.Path, path);
            }

            // 1. Sign out any existing underlying architect document so as to get a fresh one
            // regardless of what we're about to do with
            var rurl = _OpenResource(getLatest, getDependents, openFor, rid.Path);
            if (!rurl.HasValue()) {
                return null;
            }
            
            // for file image/stream and architect objects, see if the current file cache is fresh enough
            var editing = _ToOpenMode(openFor) == OpenMode.Edit;
            path = GetCachedFilePath(rurl, editing);

            // Nothing is recorded and null is returned unless the cached file really exists on
            // disk.
            if (!path.HasValue() || !File.Exists(path)) {
                return null;
            }
            fContext.RecordFetchResult(rid.Path, path);

            // ... observed every now and then, EDIT! doesn't dump the buffer when we cancel the edit, so do it explicitly
            // here -- it cannot pick up the latest modification time of the file if we don't release locks sometimes.
            if (editing) {
                // so as to ensure that when it fetch it next time, the cache is updated
                // hence, cannot check for cache modification hint from here
                fPubSub.Publish(new CloseViewedDoc(rurl));
            }

            // 2. always, return the architect's document file id as locator for downstream usage
            // Ex. There are cases where we obtained a fresh new copy by cancelling editing,
            // and openFor != edit. We'd like to make sure that assetSel the selection made
            // the content model doc is reflected down to the view server        
            return _CreateTotalResourceLocation(rurl, path);
        }

        private string _OpenResource(bool getLatest, bool getDependents, long openFor, string resourceId)
        {
            dynamic rc;
            // openFor values -1 and 1 mean a checkout, and every other value means a fetch. For a
            // checkout, getDependents is passed into DoCheckOut's getLatest parameter.
            if (openFor == -1 || openFor == 1)
            {
                rc = DoCheckOut(resourceId, getDependents);
            }
            else
            {
                rc = DoFetch(resourceId, getLatest, getDependents);
            }

            return rc;
        }

        private string _GetCachedFilePath(string resourceId, bool openForEdit)
        {
            string path = string.Empty;
            var rid = new ResourceId(resourceId);
            if (openForEdit)
            {
                path = _FindEditingPath(rid);
            }
            else
            {
                path = _FindFilePath(rid);
            }
            return path;
        }

        private void _AuditGetCachedFilePath(int pos, string resourceId, bool openForEdit, string filepath = "")
        {
            var currentMethod = MethodBase.GetCurrentMethod().Name;
            fLogger.Debug("{0} - {1} - {2} - {3} - {4}".With(currentMethod, pos, resourceId, openForEdit, filepath));
        }

        /// <summary>
        /// An object id is exactly 16 hex characters, for example "0900000180001a2b". Null or empty
        /// input returns false.
        /// </summary>
        private bool _IsObjectId(string s) {
            return s.HasValue() && s.Count() == 16 && OBJECT_ID_REGEX.IsMatch(s);
        }

        /// <summary>
        /// A document id is an object id whose first two characters are "09".
        /// </summary>
        private bool _IsDocumentId(string s) {
            return _IsObjectId(s) && s.StartsWith("09");
        }

        private bool _IsRelationId(string s) {
            return _IsObjectId(s) && DfHelper.IsRelationId(s);
        }

        private bool _IsDrl(string s)
        {
            return Drl.Recognize(s);
        }

        private FindObjectInfo _FindObjectInfo(string path)
        {
            var query = new FindObjectInfo {
                FilePath = path
            };            
            fPubSub.Publish(query);
            return query;
        }

        private string _FindObjectId(ResourceId rid) {
            return _FindObjectId(rid.Path);
        }

        private string _FindObjectId(string path)
        {
            var query = new FindObjectInfo {
                FilePath = path
            };            
            fPubSub.Publish(query);
            return query.ObjectId;
        }

        private string _FindEditingPath(ResourceId rid)
        {
            var path = new FindFilePath {
                ObjectId = rid.Path
            };
            fPubSub.Publish(path);
            return path.EditingPath;
        }

        private string _FindFilePath(ResourceId rid) {            
            return _FindFilePath(rid.Path);
        }

        private string _FindFilePath(string oid)
        {
            var path = new FindFilePath {
                ObjectId = oid
            };
            fPubSub.Publish(path);
            return path.FilePath;
        }

        private ICmsObject _FindObject(ResourceId rid)
        {
            var query = new FindObject {
                ObjectId = rid.Path
            };
            fPubSub.Publish(query);
            return query.Object;
        }

        /// <summary>
        /// External resource manager's adapter instance ID (issued during registration by the external resource manager)
        /// 
        /// </summary>
        /// <param name="adapterInstanceId"/>adapter ID (used as folder for mangaging local files
        public void SetAdapterInstanceId(int adapterInstanceId)
        {
            // The new id is published so that subscribers can use it. The locator methods read it
            // whenever they are given -1.
            fAdapterId = adapterInstanceId;
            fPubSub.Publish(new AdapterReady { AdapterId = fAdapterId });
        }

        /// <summary>
        /// External resource manager's adapter instance ID (issued during registration by the external resource manager)
        /// 
        /// </summary>
        /// <returns>adapter id, used or reused by ERM as a hint</returns>
        public int GetAdapterInstanceId()
        {
            return fAdapterId;
        }

        /// <summary>
        /// Application (host) instance callback
        /// 
        /// </summary>
        /// <param name="core"/>
        public void SetCoreInstance(object core)
        {
            fCore = core;
        }

        /// <summary>
        /// Activate the adapter
        /// </summary>
        /// <returns>True if succeed, otherwise, false</returns>
        public bool Activate()
        {            
            return true;
        }

        /// <summary>
        /// Deactivate the adapter (which allows the adapter to stop sending update events of a resource to the external resource manager).
        /// </summary>
        /// <returns>True if succeed, otherwise, false</returns>
        public bool Deactivate()
        {
            return true;
        }

        /// <summary>
        /// Shuts down the host.
        /// 
        /// </summary>
        public void ShutDown()
        {
            // Teardown runs in order: configuration, then bus subscriptions, then container. After
            // ShutDown, any call that uses these fields will fail until Connect runs again.
            if (fConfig != null)
            {
                fConfig.Dispose();
                fConfig = null;
            }

            if (fPubSub != null)
            {
                fPubSub.Purge();
                fPubSub = null;
            }


            if (fContainer != null)
            {
                fContainer.Dispose();
                fContainer = null;
            } 
            fLogger = null;
            fNls = null;
            fCore = null;
        }

        /// <summary>
        /// Invoke to ask the adapter to propagate all its modified resources to CMS (only .cmp must be pushed) and update all its repository image, if applicable
        /// 
        /// </summary>
        public void SynchronizeRepository()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Could be another way to do SCMS-like Create command, thought of it.
        /// NOT Known. Appear to not be used by CMT. No invocation.
        /// </summary>
        /// <param name="filepath"></param>
        /// <param name="mimeTypes"></param>
        /// <param name="roles"></param>
        /// <param name="resourceId"></param>
        /// <param name="hint"></param>
        /// <returns></returns>
        public string DoImport(string filepath, object mimeTypes, object roles, string resourceId, string hint)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Ask if a resource can be retrieved from the repository. This action may be implied whenever MakeAvailable or GetDownloadedFile is called, so it is usually redundant.
        /// 
        /// </summary>
        /// <param name="resouceId"/>an XPath expression relative to the current document resouce or a resource locator.
        /// <returns>0 if resource is not accessible, 1 if resource is accessible, and -1 on failure</returns>
        public long CanRetrieveResource(string resouceId)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Asks if a requested resource is available or not (whether a up-to-date copy of the resource is locally available)
        /// 
        /// </summary>
        /// <param name="resourceId"/>drl of the resource
        /// <returns>0 is file resource does not exist locally, 1 if file resource already locally exist, -1 on error</returns>
        public long DoesResourceExistOffline(string resourceId)
        {
            throw new NotSupportedException();
        }
        
        /// <summary>
        /// Determine whether a resource's state is still valid
        /// 
        /// </summary>
        /// <param name="resourceId"/>drl whose validity is to be queried
        /// <returns>1 if valid, 0 if invalid, -1 on error</returns>
        public long GetValidityStatus(string resourceId)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets a list of addressing forms namespace that can be accepted by the service
        /// </summary>
        /// <returns>Basically a list of strings</returns>
        public object GetAcceptingAddressingForms()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets the addressing forms namespace that the services outputs
        /// </summary>
        /// <returns>Basically a list of strings</returns>
        public object GetExportingAddressingForms()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Ask ERM to do what ever it thinks that it should do, to add a new resource called "resource" to the repository managed by an ERM instance (Perhaps, the resource's representation object is of subclass INewResource)
        /// </summary>
        /// <param name="resource">resource to be created</param>
        /// <param name="suggestedId">the suggested name of the new resource</param>
        /// <param name="contextDocumentId">(drl) of a document that serves as the context document to buid the drl (within associated ResourceLocation) of the new resource.</param>
        /// <returns>If sucessful, a ResourceLocation to be used to reference the added resource. Otherwise, null.</returns>
        public object NewResource(object resource, string suggestedId, string contextDocumentId)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Ask ERM to translate a resource ID so that it can be represented in a certain Comprehensive Resource Citation Language (CRCL) identifier
        /// </summary>
        /// <param name="resourceId">drl to be translated</param>
        /// <param name="crclIdentifier">The CRCL identifier to be converted into</param>
        /// <returns>(As a string) an addressing form represented primarily as a fully qualified resource name that can be understood when representing the resource in a document or resource bundle of that CRCL. If the resource cannot be addressed in that CRCL, returns null. Otherwise, returns null on error</returns>        
        public string TranslateAddressingForm(string resourceId, int crclIdentifier)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Ask ERM to obtain a representation of the resource 
        /// </summary>
        /// <param name="resourceId">drl of a resource</param>
        /// <param name="crclIdentifier">The CRCL identifier that the ResourceInformation is to be of. is to use 1 for ID-03-00042 and 2 for ID-03-00099 (Which I don't know what it means at all)</param>
        /// <returns></returns>
        public object TranslateResource(string resourceId, int crclIdentifier)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Show the chooser.
        /// Do not implement this interface, but instead implement ShowChooserEx (call _Account internally or access member account on your adapter.)        
        /// </summary>
        /// <param name="task">Chooser task id. The task number specifies how to interpret the specification handed to ShowChooser as well as the intention of the user in wanting to select a resource. Defined sub types (documentType arguments to DoImport) includes: ElementContentReference, ContentReference, CrossReference, FileReference, RelatedLinkToTopic, RelatedLinkToFile, ImageReference, ImageMapReference, ObjectReference, WithTitleReference, TopicReference, MapReference, GlossaryReference, and Import.</param>
        /// <param name="mimeTypes">accepts a list of acceptable mime types</param>
        /// <param name="resourceRoles">accepts a list of resource roles.</param>
        /// <param name="multipleSelection">If true, Ask the user to select one or more resources in the chooser dialog.</param>
        /// <returns>A ResourceSelection, if user has chosen successfully, Otherwise, null.</returns>        
        public object ShowChooser(long task, object mimeTypes, object resourceRoles, bool multipleSelection)
        {
             return ShowChooserEx(task, mimeTypes, resourceRoles, multipleSelection, null, null);
        }

        /// <summary>
        /// More Advanced API, called if IN_CRCL3 interface is implemented
        /// </summary>
        /// <param name="task"></param>
        /// <param name="mimeTypes"></param>
        /// <param name="resourceRoles"></param>
        /// <param name="multipleSelection"></param>
        /// <param name="hintString"></param>
        /// <param name="hintLocator"></param>
        /// <returns></returns>
        public object ShowChooserEx(long task, object mimeTypes, object resourceRoles, bool multipleSelection, string hintString, object hintLocator)
        {
            return ShowChooserWithContextEx(task, mimeTypes, resourceRoles, multipleSelection, null, hintString, hintLocator);
        }
        
        /// <summary>
        /// Show the chooser.
        /// Do not implement this interface, but instead implement ShowChooserWithContextEx. Add IN_CRCL7 interface semantics, which takes precedence over the earlier CRCL-related methods.
        /// </summary>
        /// <param name="task">Chooser task id. The task number specifies how to interpret the specification handed to ShowChooser as well as the intention of the user in wanting to select a resource. Defined sub types (documentType arguments to DoImport) includes: ElementContentReference, ContentReference, CrossReference, FileReference, RelatedLinkToTopic, RelatedLinkToFile, ImageReference, ImageMapReference, ObjectReference, WithTitleReference, TopicReference, MapReference, GlossaryReference, and Import.</param>
        /// <param name="mimeTypes">accepts a list of acceptable mime types</param>
        /// <param name="resourceRoles">accepts a list of resource roles.</param>
        /// <param name="multipleSelection">If true, Ask the user to select one or more resources in the chooser dialog.</param>
        /// <returns>A ResourceSelection, if user has chosen successfully, Otherwise, null.</returns>        
        public object ShowChooserWithContext(long task, object mimeTypes, object resourceRoles, bool multipleSelection, string documentResourceId)
        {
            return ShowChooserWithContextEx(task, mimeTypes, resourceRoles, multipleSelection, documentResourceId, null, null);
        }
        
        /// <summary>
        /// Given an unique drl, that is a drl admitted by the external resource manager, causes the selection to be converted 
        /// to the following format. If the resource is under version control, the external resource manager should convert 
        /// the resource 
        /// 
        ///      resourceId?versionName=[Symbolic Version Name]
        /// 
        /// if versionName is null, then the actual version string that the external resource manager adhered to.
        /// 
        /// NOTE: By current convention of CRs, [Symbolic Version Name] must be either (1) equal to "latest", (2) starts 
        /// with "v", or (3) starts with "commit_[shortHash]" indicating a specific commit (the shortHash is useless in all 
        /// SCMs I know). In Jetbrains TeamCity CRs represents all their commits using the format [repository]@[revision] 
        /// where [repository] is a numerical ID representing project-testSVN-VCSGit. Some specialized framework such as 
        /// DITA open toolkit (command line edition, no such component in a-NDOC DITA open toolkit), recognizes the revision
        /// identifier "commit", caused problem for the two cases (when we duplicate a commit in <sub-map> of a map, 
        /// and insert 
        /// 
        /// RE: terminationcode
        /// 
        /// for <foreign> that will be recognized by DTD & DITA open toolkit Oxygen but it will break TeamCity CR because
        /// TeamCity requires [Symbolic Version Name] to be numerical. The following convention then is defined: 
        ///         *  if a.[Symbolic Version Name]=null and drl uniquely identifies a commit, and versionName query returns a [Symbolic Version Name] that begins with "commit-", 
        ///            return resourceId?versionName=[Symbolic Version Name);       // /path/to/archieve/to/sph.jpg?versionName=commit-42f009
        /// 
        /// This convention is created because of the following reason. 
        /// 
        /// @TableID5, @TableID6, @TableID7 must features a developer selection of the following choice
        /// 
        ///        1. drl uses [respository] as versionName. OK in XERM8x!
        ///        2. drl uses commit hash as versionName. For e.g. GitHub's. OK in XERM8x!
        ///        3. drl uses commit number labbed by letter c. For e.g. GitLab's. OK in XERM8x!
        ///        4. drl uses repository datetime in a spectacular format with second-precision. For e.g. EDITLIVE! OK!
        ///        5. drl uses other things such as SVN's, which may not form a component of the commit that are obtainable from the repository image. OK.
        ///        6. CRs that forms a commit by repository images and a list of differences may not distinguish between the versioin in W3C XML Canonical Form using hash 
        ///           or commit number.
        ///        
        ///  The core idea is that in sph case in this adapter, the drl is not uniquely identifying a commit, like [repository.]GUID and without a prefix. In general,
        ///  the adapter should always use a uniquely identifying variant, such as case 4 of either case 1,2,3 above.
        /// </summary>
        /// <param name="resourceId"></param>
        /// <param name="isSymbolic"></param>
        /// <param name="versionName"></param>
        /// <returns></returns>
        public object ConvertLocator(string resourceId, bool isSymbolic, string versionName)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Asks the adapter to enumerate all the symbol version names (and concrete version name, must not be null) the adapter understands. Whether the concrete version name (or latest) should be included or not is unknown. So, should not be included unless otherwise convinced.
        /// </summary>
        /// <returns>Returns a list of symbol names. The names of the list are to be retained (returned). Others are to be discarded (i.e. do not delete the list object.)</returns>
        public object GetAllSymbolicNames()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Asks the adapter to list all available version names of the resource. Implies GetAllSymbolicNames().
        /// </summary>
        /// <param name="resourceId">asks a locator Uniform Resource Locator, the resourceId to query</param>
        /// <returns>Returns a list of symbol names. The names of the list are to be retained (returned). Others are to be discarded (i.e. do not delete the list object.)</returns>
        public object GetAvailableVersions(string resourceId)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Asks the adapter whether the resource referenced by resourceId is addressed relatively or absolutely. (for some reasons, might not be implemented in many places. The configuration? In CR2? In CR3?)
        /// </summary>
        /// <param name="resourceId">The resource to query, a locator Uniform Resource Locator</param>
        /// <param name="documentResourceId">If not null, a query first to the adapter to retrieve node:documentElement/node:base[node:type/node.abbrev="doc"] of the configuration tree, and obtain a formulation of doc.</param>
        /// <returns>negative, repository's address is different from the document's address (i.e. relative to the current active XML document address.) 0, the repository's address is equal to the document. Possitive, the resource is in the same repository as the current XML document. </returns>
        public object GetRepositoryAddressType(string resourceId, string documentResourceId)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Asks the adapter whether the resource referenced by resourceId is addressed relatively or absolutely. This is different from GetRepositoryAddressType -- it is independent of the "current" document. It equals zero if the resource is in the same repository as the current XML document. Returns -2 if the resource is resided in a repository different than the current XML document. Returns -1 if the resource is resided in the same repository but a different address than the current XML document.
        /// </summary>
        /// <param name="resourceId">the resource to query, the notation is the REAL virtual address of the document, not a locator scheme.</param>
        /// <returns>negative, repository's address is different from the document's address (i.e. relative to the current active XML document address.) 0, the repository's addres is equal to the document. Possitive, the resource is in the same repository as the current XML document.</returns>
        public object GetResourceRepositoryAddressType(string resourceId)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Query whether a resource-version represented by the locator "resourceId" is the latest version of the resource
        /// </summary>
        /// <param name="resourceId">Which resourceId? The 'resourceId' in XERM's logic is the 'drl' output by the adapter.</param>
        /// <returns>True, if the resource-version represented by resourceId is the latest version of the resource, Otherwise, False</returns>
        public bool IsLatest(string resourceId)
        {
            throw new NotSupportedException();
        }
        
        /// <summary>
        /// Query whether GenericInfo about a resource is supported
        /// </summary>
        /// <param name="resourceId">The resource to query, a locator Uniform Resource Locator. (Please be aware of this input being a LOCATOR. So yes, whether a `path` is a locator `drl` is pretty improtant.)</param>
        /// <returns>A key-value container structure that returns GenericInfo. Equal to null if undefined.</returns>
        public object GetGenericInfo(string resourceId)
        {
            throw new NotSupportedException();
        }
        
        /// <summary>
        /// Query a resource for its last modification time.
        /// </summary>
        /// <param name="resourceId">a locator of a resource</param>
        /// <returns>a string indicates when when in the UTC time zone the resource is last modified. What format to use? (Unknown) </returns>
        public string GetLastChangeTime(string resourceId)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Query an adapter to tell to retreive the mime type of the resource referred to by "resourceId". adapter8x will check NLS of the mime type to see if it is one of the acceptable mime types in the DalveRo configuration xml. If succeed, it will correctly use LINKS toMIMEType(mimetype) (mimetype can't be "" empty.) to validate a link.
        /// </summary>
        /// <param name="resourceId">The resource to query, a locator Uniform Resource Locator</param>
        /// <returns>the mime type of the resource. Not null means it succeed. (Is "" empty accepted by this API return value? is null required for error? The doc of and the execution trace of adapter8x.dll seems to say so, but I don't know for sure yet.)</returns>
        public string GetResourceMimeType(string resourceId)
        {
            throw new NotSupportedException();
        }
        
        /// <summary>
        /// Query an adapter to tell adapter8x what its symbolic name should be in DalveRo.
        /// </summary>
        /// <param name="resourceId">The resource to query, a locator Uniform Resource Locator</param>
        /// <returns>the probabilistic unique symbolic name of the resource. If success, must not be null, or adapter8x will swallow the API return value and assign a default symbolic name to its path. Return type is a string.</returns>
        public string GetResourceName(string resourceId)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Fetch the latest error code out of (poll) an XERM instance's errorCodeStorage.
        /// Be aware that this thing is very inter-process communication heavy.
        /// </summary>
        /// <returns>the last error code. The time when existing error code has to be removed from its memory is not specification dependent.</returns>
        public long GetLastErrorCode()
        {
            return 0;
        }

        /// <summary>
        /// Given a locale, get a arbitrary human-readable object that explains the meaning of the code. This API is useful for CRs that invokes XERM instance.
        /// </summary>
        /// <param name="languageTag">the locale</param>
        /// <returns>human readable explanation of the error code.</returns>
        public object LastErrorExplanation(string languageTag)
        {
            return String.Empty;
        }

        /// <summary>
        /// GetData for multiple tasks. Able to implement the whole CR8 specification by querying the versionNo property of the resource information is not implemented in DalveRo 4.0 (it will cause infinite recursion and eventually crash); As for implementation, just implement CRCL(4) and this one.
        /// </summary>
        /// <param name="task">Identifies a specific query provided by GetData (NOTE: Similar to the list of ContentTypes in GetResourceInformation). The following tasks are defined: 0=Unknown (ContentType "text/x-unknown"), 1=MimeContentType (ContentType "text/x-mime-content-type, Extended ID IT-06-00061), 2=VersionNo (ContentType "text/x-int", Extended ID IT-06-00062), 3=ReadAccess (ContentType "text/x-bool", Extended ID IT-06-00037), 4=WriteAccess (ContentType "text/x-bool", Extended ID IT-06-00154), and 5=DeleteAccess (ContentType "text/x-bool", Extended ID IT-06-00155). Additional tasks may be defined in future versions of the CCMS API specification.</param>
        /// <param name="args">arguments for the task. Not known how this argument could be used to "identifies a specific version number of a resource".</param>
        /// <returns>the value that corresponds to the task. DalveRo does not check the data type of the return value, so you'd better give it a try and see.</returns>
        public object GetData(long task, object args)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Ask external resource manager to return a list of strings indicatating types the resource represents
        /// 
        /// </summary>
        /// <param name="resourceId"/>drl query
        ///<returns>A list of strings. Provided that the resourceId is a drl/locator, the method that separates/retrieves resource type out from the drl is up to the client (i.e. edditor)</returns>
        public object GetResourceRoles(string resourceId)
        {            
            var roles = new List<string>();
            // A role is added only for an existing local file. Otherwise the list is empty.
            if (resourceId.FileExists()) {
                roles.Add(resourceId.ToFileType());
            }
            return _ConvertStringsToResourceRoles(roles);
        }

        public int Login(string userName, string password)
        {
            return 1;
        }

        public void Logout()
        {
        }

        public int GetLoginStatus()
        {
            return fLoggedIn;
        }

        private void _Handle(RepositoryConnected e)
        {
            fRepoName = e.RepoName;
            fLoggedIn = 1;
        }

        /// <summary>
        /// Returns true only when a RepositoryConnected event has set fLoggedIn to 1. Otherwise it
        /// publishes RequestConnect and checks the flag again, so a handler that connects during
        /// Publish lets the current call go ahead.
        /// </summary>
        private bool _EnsureLogin() {
            if (fLoggedIn != 1) {
                fPubSub.Publish(new RequestConnect());
            }
            return fLoggedIn == 1;
        }
    }
}
