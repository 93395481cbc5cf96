/*
 * Maps the host's connector calls onto a message bus. Most operations subscribe to a "done" event,
 * publish a request, and return whatever the handler captured by the time Publish returns. Lookups
 * such as cache info, objects and file paths work differently: a query object is published and its
 * properties are read back afterwards. Each resource id is treated as one of three forms, tried in
 * this order: a Guid unique id, an absolute URL that may carry the owning document in a "pid"
 * query value, or a server-relative path. The order of setup calls matters. Connect resolves the
 * services and subscribes the session, drag and operation-group handlers, which fill fSession,
 * fDragSession and the shared fContext. SetCoreInstance and SetAdapterInstanceId then supply the
 * factory and the id used to build every locator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Checkin;
using DalveRo.SPO.Domain.Checkout;
using DalveRo.SPO.Domain.Connector;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Dnd;
using DalveRo.SPO.Domain.Fetch;
using DalveRo.SPO.Domain.Metadata;
using DalveRo.SPO.Domain.Revert;
using DalveRo.SPO.Domain.Search;
using DalveRo.SPO.Domain.Settings;
using DalveRo.SPO.Domain.Upload;
using DalveRo.SPO.Domain.UserData;
using DalveRo.SPO.Domain.Scheme;
using DalveRo.SPO.Domain.WorkSet;
using DalveRo.Kit;
using DalveRo.Kit.Cms;
using DalveRo.Kit.Events;
using DalveRo.Log;
using DalveRo.SPO.Common;
using Autofac;
using DalveRo.SPO.Domain.Link;
using DalveRo.Kit.Extensions;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using IConnectable = DalveRo.SPO.Common.IConnectable;

namespace DalveRo.SPO.Connector {
    /// <summary>
    /// Exposed to COM under a fixed Guid. ClassInterfaceType.None means COM clients reach it only
    /// through the interfaces it implements, not through a generated class interface.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("05DC9F70-D817-4CAF-871B-68D5CE51722E")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public sealed class Adapter : ConnectorBase<IConnector>, IConnector, IConnectable {

        private IXLogger2 fLogger;
        private IPubSub fPubSub;
        /// <summary>
        /// Localized text source created for "Connector" and used dynamically. Its Dlg* members
        /// supply every dialog title used here.
        /// </summary>
        private dynamic fNls;
        private ISettings fSettings;
        private IUserData fUserData;
        private IListSchemeDepot fListSchemeDepot;
        /// <summary>
        /// Set by SetCoreInstance and used dynamically as the factory for locators, string lists
        /// and selection results. Any locator or result builder fails until it has been set.
        /// </summary>
        private dynamic fCore;
        /// <summary>
        /// Set by the "--set-locator-context" action and cleared by "--reset-locator-context".
        /// While it is set, DoFetch by unique id takes its session from this document's cache entry
        /// instead of the fetched resource's entry.
        /// </summary>
        private string fDocResourceId;
        /// <summary>
        /// Nullable on purpose. "--enable-silent-checkin" sets it to true, while
        /// "--disable-silent-checkin" sets it back to null rather than false. The value is passed
        /// to the Checkin request unchanged.
        /// </summary>
        private bool? fSilentCheckinEnabled;
        /// <summary>
        /// Non-null only between StartDrag and EndDrag. While set, it is the first choice of
        /// session for a fetch by unique id.
        /// </summary>
        private ISession fDragSession;
        /// <summary>
        /// The latest session from EntryLoaded or SessionConnected. It is used by document
        /// selection and is the last fallback for a fetch by unique id.
        /// </summary>
        private ISession fSession;

        #region Mapped Methods
        /// <summary>
        /// Resolves a reference found inside a document into a host locator. The steps run in order
        /// and the first that yields a value wins: a Guid is used as is, web and ftp references
        /// give null, a path-less reference points at the document itself, and anything else is
        /// resolved to an absolute URL tagged with the document id.
        /// </summary>
        public override object ConvertDocResourceIdIntoResourceLocator(string resourceId, string documentResourceId) {
            // The method name is read by reflection only to prefix log lines; the same pattern
            // repeats through the class.
            var m = System.Reflection.MethodBase.GetCurrentMethod().Name;

            fLogger.Info($"{m}({resourceId}, {documentResourceId})");

            // if resourceId is unique id - fast path
            if (_IsUniqueId(resourceId))
            {
                // A Guid needs no lookup. Passing -1 makes _CreateResourceLocator substitute this
                // adapter's instance id.
                return _CreateResourceLocator(resourceId, -1);
            }

            // ignore known web resources
            if (resourceId.StartsWith("http://www.", StringComparison.InvariantCultureIgnoreCase) ||
                resourceId.StartsWith("https://www.", StringComparison.InvariantCultureIgnoreCase) ||
                resourceId.StartsWith("ftp://", StringComparison.InvariantCultureIgnoreCase)
                )
            {
                // These prefixes are compared case-insensitively. Returning null yields no
                // locator, so the reference is not resolved through this adapter.
                fLogger.Info($"{m}({resourceId}, {documentResourceId}) - web resource is ignored");
                return null;
            }

            // create resource id and doc id, this will normalize resource id and doc id into path form
            var rrid = new ResourceId(resourceId);

            // if doc uid is context doc, create url for the uid
            var drid = new ResourceId(documentResourceId);
            if (_IsAbsoluteUrl(drid.Path) && Uri.TryCreate(drid.Path, UriKind.Absolute, out var uri)) {
                var uid = fContext.FindUniqueId(uri.AbsolutePath);
                if (uid.HasValue()) {
                    drid = new ResourceId(drid.ToLocatorValue(uid));
                }
            }

            // resourceId is empty, return doc id
            if (rrid.IsValid && !rrid.Path.HasValue()) {
                // A valid reference with no path refers to the document itself, so the locator
                // value combines the reference with the document's path.
                return _CreateResourceLocator(rrid.ToLocatorValue(drid?.Path), -1);
            }

            // create resource url for the resource reference
            var url = _CreateResourceUrl(rrid, drid);
            if (url.HasValue()) {
                url = url + "?pid=" + drid.Path;
                return _CreateResourceLocator(rrid.ToLocatorValue(url), -1);
            }

            // Reached when _CreateResourceUrl gives an empty string, such as for a Guid reference
            // or a document with no cached site URL.
            fLogger.Info($"{m}({resourceId}, {documentResourceId}) - Cannot resolve");
            return null;
        }

        /// <summary>
        /// Rewrites a reference into the form stored inside the document, encoding through
        /// fSettings.LinkEncoder relative to the document's site and server-relative URL. The cases
        /// are tested in order and the first match returns. An invalid id, or a relative path that
        /// matches no case, is returned unchanged. The finally block logs the final value on every
        /// exit, early returns included.
        /// </summary>
        public override string InternalizeResourceId(string resourceId, string documentResourceId) {
            var m = System.Reflection.MethodBase.GetCurrentMethod().Name;

            var ret = resourceId;
            try {
                // Context info
                var ce = _FindCacheInfoById(documentResourceId);
                // Site and server-relative URL of the containing document; these are the context
                // every encoder call below is given.
                var site = ce?.Site;
                var ds = ce?.ServerRelativeUrl;
                var encoder = fSettings.LinkEncoder;

                var rrid = new ResourceId(resourceId);
                if (!rrid.IsValid) {
                    return ret;
                }

                // Case 1: resource reference is document self
                if (resourceId == documentResourceId) {
                    // A reference to the document itself becomes its encoded server-relative URL
                    // when the cache knows one; otherwise it stays as given.
                    ret = ce == null || !ce.ServerRelativeUrl.HasValue() ? resourceId : encoder.ToLinkValue(ce.ServerRelativeUrl, site, ds);
                    return ret;
                }

                // Case 2: resource path is document, convert to resource id
                if (rrid.Path == documentResourceId) {
                    // The reference's path equals the document id, so it is stored as the anchor
                    // form only and the path part is dropped.
                    ret = rrid.AnchorLinkValue;
                    return ret;
                }

                // Case 3: unique id
                if (_IsUniqueId(rrid.Path)) {
                    // The unique id is resolved through a FindObject query. An id the bus cannot
                    // resolve is kept unchanged rather than failing.
                    var o = _FindObject(rrid.Path);
                    if (o == null) {
                        return ret;
                    }

                    var newValue = encoder.ToLinkValue(o.ServerRelativeUrl, site, ds);

                    ret = rrid.ToLocatorValue(newValue);
                    return ret;
                }

                // Case 4: absolute url
                if (_IsAbsoluteUrl(rrid.Path)) {
                    var temp = _ToServerRelativeUrl(rrid.Path);
                    var second = encoder.ToLinkValue(temp, site, ds);

                    ret = rrid.ToLocatorValue(second);
                    return ret;
                }

                // Case 5: server relative url
                if (_IsServerRelativeUrl(rrid.Path)) {
                    // The path is already server-relative, so it is encoded directly without
                    // unescaping.
                    var temp = rrid.Path;
                    var second = encoder.ToLinkValue(temp, site, ds);

                    ret = rrid.ToLocatorValue(second);
                    return ret;
                }
            }

            finally {
                fLogger.Info($"{m}({resourceId}, {documentResourceId}) => {ret}");
            }

            // Only plain relative references such as "img.png" reach this point; they are kept as
            // written.
            return ret;
        }

        /// <summary>
        /// Only the path part of the parsed id is returned, so any extra locator parts are
        /// discarded.
        /// </summary>
        public override string NormalizeToDocResourceId(string resourceId) {
            var m = System.Reflection.MethodBase.GetCurrentMethod().Name;
            fLogger.Info($"{m}({resourceId})");

            return new ResourceId(resourceId).Path;
        }

        /// <summary>
        /// Only a unique id yields a chronicle id. Absolute URLs, relative paths and invalid ids
        /// all give an empty string.
        /// </summary>
        public override string GetChronicleResourceId(string resourceId) {
            var m = System.Reflection.MethodBase.GetCurrentMethod().Name;
            fLogger.Info($"{m}({resourceId})");

            var ret = new ResourceId(resourceId);
            if (!ret.IsValid) {
                return string.Empty;
            }

            if (_IsUniqueId(ret.Path)) {
                return ret.Path;
            }

            if (_IsAbsoluteUrl(ret.Path)) {
                fLogger.Info($"{m}({resourceId}) - NotImpl");
                return string.Empty;
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns 1 only for an absolute URL carrying a "pid", and only when a FetchStatusDone
        /// with Exists set arrives while the request is being published. Every other input, unique
        /// ids included, gives -1.
        /// </summary>
        public override int CanRetrieveResource(string resourceId) {
            var m = System.Reflection.MethodBase.GetCurrentMethod().Name;
            fLogger.Info($"{m}({resourceId})");

            var status = -1;

            var rid = new ResourceId(resourceId);

            SubscriptionToken token = null;

            // Absolute URI: SharePoint://consle/...
            //               http(s)://xxx/yyy/zzz
            if (_IsAbsoluteUrl(resourceId)) {
                // get pid
                var pid = UriExtensions.GetQueryValue(resourceId, "pid");
                if (!pid.HasValue()) {
                    return -1;
                }

                try {
                    // The handler removes its own subscription and clears token, so the finally
                    // block does not unsubscribe a second time.
                    token = fPubSub.SubscribeOne<FetchStatusDone>(e =>
                    {
                        fPubSub.Unsubscribe<FetchStatusDone>(token);
                        token = null;
                        if (e.Exists) {
                            status = 1;
                        }
                    });

                    // send fetch file status event directly with url and pid
                    var fileRequest = new FetchStatusByUrl(CommandId, resourceId, pid);
                    fPubSub.Publish(fileRequest);
                }
                catch (Exception ex) {
                    fLogger.Error(ex);
                }
                finally {
                    if (token != null) {
                        fPubSub.Unsubscribe<FetchStatusDone>(token);
                    }
                }
            }

            return status;
        }

        /// <summary>
        /// When the resource is already being edited and its local file is known, the cached
        /// chronicle id is returned and no new checkout is requested. Otherwise the request is
        /// routed by id form. Inputs that are neither a Guid nor an absolute URL return an empty
        /// string.
        /// </summary>
        public override string DoCheckOut(string resourceId, bool getLatest) {
            var m = System.Reflection.MethodBase.GetCurrentMethod().Name;
            fLogger.Info($"{m}({resourceId})");

            var ret = string.Empty;

            var rid = new ResourceId(resourceId);
            // _FindCacheInfo looks up by unique id or by URL, depending on the form of the path.
            var ci = _FindCacheInfo(rid);
            var filepath = ci.FilePath;
            if (ci.IsEditing && filepath.HasValue()) {
                return ci.ChronicleId;
            }

            // Case 1: UniqueId
            if (_IsUniqueId(resourceId)) {
                // Case 1.1: UniqueId + Cache hit
                if (ci.IsValid) {
                    // A cache entry with a known object supplies the object and session for the
                    // checkout package.
                    ret = _CheckOutById(resourceId, ci);
                }
                // Case 1.2: UniqueId + Cache no hit
                else {
                    // With no cached object, only the id is sent; no session or package
                    // accompanies it.
                    ret = _CheckOutById(resourceId);
                }
            }
            // Case 2: Absolute Url
            else if (_IsAbsoluteUrl(resourceId)) {
                // Absolute URLs need a "pid"; _CheckOutByUrl returns empty without one.
                ret = _CheckOutByUrl(resourceId);
            }

            return ret;
        }

        /// <summary>
        /// Only a unique id that is currently being edited, with a local file, can be checked in.
        /// The returned id is the chronicle id reported by CheckinDone, or an empty string if none
        /// arrived during Publish.
        /// </summary>
        public override string DoCheckIn(string resourceId, bool keepLock) {
            var m = System.Reflection.MethodBase.GetCurrentMethod().Name;
            fLogger.Info($"{m}({resourceId})");

            var newResourceId = string.Empty;

            if (!_IsUniqueId(resourceId)) {
                return newResourceId;
            }

            var ce = _FindCacheInfoById(resourceId);
            var filepath = ce.FilePath;
            if (!ce.IsEditing || !filepath.HasValue()) {
                return newResourceId;
            }

            // The package pairs the cached object with its local editing file. SkipPreview is set
            // so the check-in runs without a preview.
            var package = new CheckinPackage(ce.Object, filepath) {
                SkipPreview = true
            };

            package.VersionScheme = fListSchemeDepot.FindVersionScheme(package.ListId);

            // The version scheme is looked up from the package's list id before the request is
            // built. The silent-checkin flag is copied as it stands, so null and true are both
            // possible.
            var req = new Checkin(CommandId, package, ce.Session) {
                SilentCheckinEnabled = fSilentCheckinEnabled
            };


            SubscriptionToken token = null;
            try {
                token = fPubSub.SubscribeOne<CheckinDone>(e =>
                {
                    newResourceId = e.ChronicleId;
                });
                fPubSub.Publish(req);
            }
            catch (Exception ex) {
                fLogger.Error(ex);
            }
            finally {
                // The subscription is removed whether or not CheckinDone arrived, so a late event
                // cannot write into this call's variable.
                fPubSub.Unsubscribe<CheckinDone>(token);
            }

            return newResourceId;
        }

        /// <summary>
        /// Has the same guards as DoCheckIn: a Guid that is being edited and has a local file. The
        /// new id comes from RevertDone during Publish.
        /// </summary>
        public override string RevertCheckOut(string resourceId) {
            var m = System.Reflection.MethodBase.GetCurrentMethod().Name;
            fLogger.Info($"{m}({resourceId})");

            var newResourceId = string.Empty;

            if (!_IsUniqueId(resourceId)) {
                return newResourceId;
            }

            var ce = _FindCacheInfoById(resourceId);
            var filepath = ce.FilePath;
            if (!ce.IsEditing || !filepath.HasValue()) {
                return newResourceId;
            }

            var package = new RevertPackage(ce.Object, filepath);
            var req = new Revert(CommandId, package, ce.Session);

            SubscriptionToken token = null;
            try {
                token = fPubSub.SubscribeOne<RevertDone>(e => {
                    newResourceId = e.ChronicleId;
                });
                fPubSub.Publish(req);
            }
            catch (Exception ex) {
                fLogger.Error(ex);
            }
            finally {
                fPubSub.Unsubscribe<RevertDone>(token);
            }

            return newResourceId;
        }

        /// <summary>
        /// Looks first for a uid already recorded in fContext for this path and returns it without
        /// a request. Otherwise it fetches by URL (which needs a "pid") or by unique id, and
        /// returns the chronicle id from FetchDone. Relative paths fetch nothing.
        /// </summary>
        public override string DoFetch(string resourceId, bool getLatest, bool getDependents) {
            var m = System.Reflection.MethodBase.GetCurrentMethod().Name;
            fLogger.Info($"{m}({resourceId})");

            var newResourceId = string.Empty;

            var rid = new ResourceId(resourceId);

            // 尝试寻找现成的
            newResourceId = fContext.FindUniqueId(rid.Path) ?? string.Empty;
            if (newResourceId.HasValue()) {
                return newResourceId;
            }

            SubscriptionToken token = null;

            void OnFetchDone(FetchDone e) {
                fPubSub.Unsubscribe<FetchDone>(token);
                token = null;

                newResourceId = e.ChronicleId;
                if (newResourceId.HasValue() && _IsAbsoluteUrl(rid.Path)) {
                    var uri = new Uri(rid.Path);
                    var path = uri.AbsolutePath;
                    fContext.RecordPathUid(path, newResourceId);
                }
            }

            // Absolute URI: SharePoint://consle/...
            //               http(s)://xxx/yyy/zzz
            if (_IsAbsoluteUrl(resourceId)) {
                // get pid
                var pid = UriExtensions.GetQueryValue(resourceId, "pid");
                // Without a parent id no URL fetch is attempted, so the result stays empty.
                if (!pid.HasValue()) {
                    return newResourceId;
                }

                try {
                    token = fPubSub.SubscribeOne<FetchDone>(OnFetchDone);
                    // The query and fragment are removed from the URL, and the pid travels as its
                    // own argument.
                    var fileRequest = new FetchFileByUrl(
                        CommandId,
                        UriExtensions.RemoveQueryStringAndFragment(resourceId),
                        pid
                        );
                    fPubSub.Publish(fileRequest);
                }
                catch (Exception ex) {
                    fLogger.Error(ex);
                }
                finally {
                    if (token != null) {
                        fPubSub.Unsubscribe<FetchDone>(token);
                    }
                }
            }
            else if (_IsUniqueId(resourceId)) {
                try {
                    token = fPubSub.SubscribeOne<FetchDone>(OnFetchDone);
                    // Session order: the active drag session first; then the cache entry of the
                    // locator-context document if one is set, otherwise of the resource itself;
                    // finally the latest connected session.
                    var session = fDragSession
                        ?? (StringExtensions.HasValue(fDocResourceId) ? _FindCacheInfoById(fDocResourceId) : _FindCacheInfoById(resourceId))?.Session
                        ?? fSession;
                    var request = new FetchFileById(CommandId, resourceId, session);

                    fPubSub.Publish(request);
                }
                catch (Exception ex) {
                    fLogger.Error(ex);
                }
                finally {
                    if (token != null) {
                        fPubSub.Unsubscribe<FetchDone>(token);
                    }
                }
            }

            return newResourceId;
        }

        public override string GetLockingAccount(string resourceId) {
            // not used for our connector
            return String.Empty;
        }

        /// <summary>
        /// Returns -1 when the resource is checked out and its editing file exists on disk, and 0
        /// in every other case, including unknown ids.
        /// </summary>
        public override int GetLockStatus(string resourceId) {
            var rid = new ResourceId(resourceId);
            var filepath = _FindEditingPath(rid);
            if (filepath.HasValue() && filepath.FileExists()) {
                return -1;
            }
            return 0;
        }
        #endregion

        #region Command Invocation
        /// <summary>
        /// Requires a cached file path; without one it returns empty and publishes nothing. Only a
        /// FetchDone with IsEditing set supplies the result, so a view-only fetch answer leaves it
        /// empty.
        /// </summary>
        private string _CheckOutById(string resourceId, CacheInfo cacheInfo) {
            var info = cacheInfo;
            var m = System.Reflection.MethodBase.GetCurrentMethod().Name;
            fLogger.Info($"{m}({resourceId})");

            var newResourceId = string.Empty;

            var cachedFilePath = info.FilePath;

            if (!cachedFilePath.HasValue()) {
                fLogger.Info($"{m}({resourceId}) - not found in cache.");
                return newResourceId;
            }

            SubscriptionToken token = null;
            try {
                token = fPubSub.SubscribeOne<FetchDone>(e => {
                    if (e.IsEditing) {
                        newResourceId = e.ChronicleId;
                    }
                });

                // 如果正在编辑，作为临时缓存, 否则作为源
                var temp = info.IsEditing ? cachedFilePath : string.Empty;

                var package = new CheckoutPackage(info.Object, temp);
                var req = new Checkout(CommandId, package, info.Session);
                fPubSub.Publish(req);
            }
            catch (Exception ex) {
                fLogger.Error(ex);
            }
            finally {
                fPubSub.Unsubscribe<FetchDone>(token);
            }

            return newResourceId;
        }

        /// <summary>
        /// Used when the cache has no object for the id. Like the cached variant, it accepts only
        /// an editing FetchDone.
        /// </summary>
        private string _CheckOutById(string resourceId) {
            var m = System.Reflection.MethodBase.GetCurrentMethod().Name;
            fLogger.Info($"{m}({resourceId})");

            var newResourceId = string.Empty;

            SubscriptionToken token = null;
            try {
                token = fPubSub.SubscribeOne<FetchDone>(e => {
                    if (e.IsEditing) {
                        newResourceId = e.ChronicleId;
                    }
                });
                var req = new CheckoutById(CommandId, resourceId);
                fPubSub.Publish(req);
            }
            catch (Exception ex) {
                fLogger.Error(ex);
            }
            finally {
                fPubSub.Unsubscribe<FetchDone>(token);
            }

            return newResourceId;
        }
        /// <summary>
        /// check out by url
        /// </summary>
        /// <param name="resourceId"></param>
        /// <returns></returns>
        private string _CheckOutByUrl(string resourceId) {
            var m = System.Reflection.MethodBase.GetCurrentMethod().Name;
            fLogger.Info($"{m}({resourceId})");

            var newResourceId = string.Empty;

            var rid = new ResourceId(resourceId);

            // Absolute URI: SharePoint://consle/...
            //               http(s)://xxx/yyy/zzz

            // get pid
            var pid = UriExtensions.GetQueryValue(resourceId, "pid");
            if (!pid.HasValue()) {
                return newResourceId;
            }

            SubscriptionToken token = null;

            try {
                token = fPubSub.SubscribeOne<FetchDone>(e => {
                    if (e.IsEditing) {
                        newResourceId = e.ChronicleId;
                    }
                });
                var req = new CheckoutByUrl(CommandId, UriExtensions.RemoveQueryStringAndFragment(resourceId), pid);
                fPubSub.Publish(req);
            }
            catch (Exception ex) {
                fLogger.Error(ex);
            }
            finally {
                fPubSub.Unsubscribe<FetchDone>(token);
            }

            return newResourceId;
        }

        private ICmsObject _FetchObjectInfo(string rid, string display) {
            return null;
        }

        private string _QueryLockOwner(string resourceId) {
            // Not supported, return empty string will tell 
            // DalveRo that no one is lock the resource by atuhor.
            return String.Empty;
        }
        #endregion

        #region Configuration Settings
        public override IConnector Configure(string instanceLocation, string configLocation, string privateData) 
        => this;

        public override bool ConfigureAdapter(string configLocation) => _Config(configLocation);

        public override bool Reconfig(string configLocation) => _Load();

        private bool _Config(string configLocation) {
            return _Load();
        }

        private bool _Load() {
            return true;
        }

        #endregion

        #region DI
        public IConnectable AsConnectable() => this;

        /// <summary>
        /// feed must be an ILifetimeScope, or the cast throws. _Initialize has to run before
        /// _Subscribe, because subscribing uses fPubSub, which is only resolved there.
        /// </summary>
        public void Connect(object feed, object env) {
            var scope = (ILifetimeScope)feed;

            _Initialize(scope);
            _Subscribe();
        }

        /// <summary>
        /// These subscriptions stay in place for the adapter's lifetime; ShutDown purges them.
        /// </summary>
        private void _Subscribe() {
            fPubSub
                .Subscribe<EntryLoaded>(_Handle)
                .Subscribe<SessionConnected>(_Handle)
                .Subscribe<StartOperationGroup>(_Handle)
                .Subscribe<StopOperationGroup>(_Handle)
                .Subscribe<ContentAccessed>(_Handle)
                .Subscribe<StartDrag>(_Handle)
                .Subscribe<EndDrag>(_Handle);

        }

        /// <summary>
        /// Used as the source on published requests. CommandId is derived from it through the Id
        /// extension.
        /// </summary>
        private string fId = "Adapter";
        /// <summary>
        /// Stays -1 until SetAdapterInstanceId. _CreateResourceLocator substitutes it whenever a
        /// caller passes -1.
        /// </summary>
        private int fAdapterId = -1;

        private void _Handle(EntryLoaded e) {
            fSession = e.Session;
        }

        private void _Handle(SessionConnected e) {
            fSession = e.Session;
        }

        /// <summary>
        /// Every accessed record is stored in the shared operation context.
        /// </summary>
        private void _Handle(ContentAccessed e) {
            e.Records.ForEach(r => {
                fContext.RecordImage(r);
            });
        }

        private void _Handle(StartDrag e) {
            fDragSession = e.Session;
        }

        private void _Handle(EndDrag e) {
            fDragSession = null;
        }

        /// <summary>
        /// Each Resolve throws if the scope has no registration for that service, which aborts
        /// Connect before any subscription is made.
        /// </summary>
        private void _Initialize(ILifetimeScope scope) {
            fLogger = scope.Resolve<IXLogger2>();
            fPubSub = scope.Resolve<IPubSub>();
            fNls = scope.Resolve<INls>().Create("Connector");
            fSettings = scope.Resolve<ISettings>();
            fUserData = scope.Resolve<IUserData>();
            fListSchemeDepot = scope.Resolve<IListSchemeDepot>();
        }

        #endregion

        #region Non-mapped incoming opertion invocation

        /// <summary>
        /// Evaluated on every access through the Id extension on fId.
        /// </summary>
        private string CommandId => fId.Id();

        #region ShowChooserWithContext
        /// <summary>
        /// The title comes from the converted chooser task, and a hint string replaces it only for
        /// file selection. The dispatch uses the raw task code: 2 uploads, 3 selects a document,
        /// and 4 to 6 explore. Other codes, or a null result, give a selection result with an empty
        /// list.
        /// </summary>
        public override object ShowChooserWithContextEx(long task, object mimeTypes, object resourceRoles, bool multipleSelection, string documentResourceId, string hintString, object hintLocator) {
            var m = System.Reflection.MethodBase.GetCurrentMethod().Name;
            fLogger.Info($"{m}({documentResourceId}, {hintString})");

            string result = null;
            var chooserTask = ChooserTask.Convert(task, (dynamic)mimeTypes);
            var title = _Title(chooserTask);

            if (hintString.HasValue() && chooserTask == ChooserTask.SelectFile) {
                title = hintString;
            }

            switch (task) {
                case 2:
                    result = _Upload(title, documentResourceId, hintLocator);
                    break;
                case 3:
                    result = _SelectDocument(title, documentResourceId);
                    break;
                case 4:
                case 5:
                case 6:
                    result = _Explore(documentResourceId);
                    break;
                default:
                    break;
            }

            return _CreateSelectionBasicResult(result);
        }

        /// <summary>
        /// Acts only on unique ids. It publishes the cached object and session together with the
        /// user's stored metadata input. Other id forms do nothing.
        /// </summary>
        public override void ShowDocumentProperties(string resourceId) {
            var rid = new ResourceId(resourceId);
            if (!rid.IsValid) {
                return;
            }

            if (_IsUniqueId(rid.Path)) {
                var ce = _FindCacheInfoById(rid.Path);
                fPubSub.Publish(new ShowProperties(fId, ce.Object, ce.Session) { Input = fUserData.MetadataInput });
            }
        }

        /// <summary>
        /// Asks for a document choice under the latest connected session. The chosen chronicle id
        /// is returned, or null if no SelectDone arrived during Publish.
        /// </summary>
        private string _SelectDocument(string title, string documentResourceId) {
            var m = System.Reflection.MethodBase.GetCurrentMethod().Name;
            fLogger.Info($"{m}({title}, {documentResourceId})");

            string resourceId = null;
            SubscriptionToken token = null;
            try {
                var request = new RequestSelectDocument(fId) {
                    Title = title,
                    ChronicleId = documentResourceId,
                    Session = fSession
                };
                _Select(ref token, request, e => {
                    resourceId = e.ChronicleId;

                    fLogger.Info($"{m} => {resourceId}");
                });
            }
            catch (Exception ex) {
                fLogger.Error(ex);
            }
            finally {
                if (token != null) {
                    fPubSub.Unsubscribe<SelectDone>(token);
                }
            }

            return resourceId;
        }

        /// <summary>
        /// hintLocator is read dynamically. Its resourceID is the template file path, and a
        /// template whose name ends with "Reusable Component Template.xml" gets the
        /// reusable-component title instead. The id comes from UploadCompleted; a missing hint
        /// returns null before any logging.
        /// </summary>
        private string _Upload(string title, string documentResourceId, dynamic hintLocator) {
            if (hintLocator == null) {
                return null;
            }

            var m = System.Reflection.MethodBase.GetCurrentMethod().Name;

            fLogger.Info($"{m}({documentResourceId}, {hintLocator.resourceID})");

            string resourceId = null;
            SubscriptionToken token = null;

            try {
                var filepath = (string)hintLocator.resourceID;
                var isReusableComponent = filepath.EndsWith("Reusable Component Template.xml");

                var package = new UploadPackage {
                    Title = isReusableComponent ? fNls.DlgTitleCreateReusableComponent : title,
                    Template = filepath
                };
                var request = new RequestUpload(fId) {
                    Package = package,
                    DocChronicleId = documentResourceId
                };
                token = fPubSub.SubscribeOne<UploadCompleted>(e => {
                    resourceId = e.ChronicleId;

                    fLogger.Info($"{m} => {resourceId}");
                });
                fPubSub.Publish(request);
            }
            catch (Exception ex) {
                fLogger.Error(ex);
            }
            finally {
                if (token != null) {
                    fPubSub.Unsubscribe<UploadCompleted>(token);
                }
            }

            return resourceId;
        }

        private string _Create(string title) {
            return null;
        }

        /// <summary>
        /// Handles two stages under one subscription. The first SelectDone is the folder choice.
        /// Any later SelectDone arriving while the subscription is still active is the chosen
        /// resource. If the folder resolves to an object, an exploring search is started with the
        /// user's search input, and only a selection made during that publish is returned.
        /// </summary>
        private string _Explore(string documentResourceId) {
            var m = System.Reflection.MethodBase.GetCurrentMethod().Name;
            fLogger.Info($"{m}({documentResourceId})");

            SelectDone folderSelectDone = null;
            string resourceId = null;
            SubscriptionToken token = null;

            try {

                token = fPubSub.SubscribeOne<SelectDone>(e => {
                    if (folderSelectDone == null) {
                        folderSelectDone = e;
                        fLogger.Info($"{m} => {folderSelectDone.ChronicleId} - folderSelectDone");
                    }
                    else {
                        resourceId = e.ChronicleId;
                        fLogger.Info($"{m} => {resourceId} - SelectDone");
                    }
                });
                var request = new RequestSelectFolder(fId) { 
                    Title = fNls.DlgTitleSearch, 
                    ChronicleId = documentResourceId 
                };

                fPubSub.Publish(request);

                // No folder was chosen during the request, so null is returned.
                if (folderSelectDone == null) {
                    return resourceId;
                }

                var folderEvent = new FindObject(folderSelectDone.ChronicleId);
                fPubSub.Publish(folderEvent);
                // FindObject is filled in place during Publish; an unresolved folder ends without
                // a search.
                if (folderEvent.Object == null) {
                    return resourceId;
                }

                fPubSub.Publish(new StartSearch(folderSelectDone, folderEvent.Object, folderSelectDone.EntryIdHint, folderSelectDone.Session) {
                    Exploring = true,
                    SearchInput = fUserData.SearchInput
                });
            }
            catch (Exception ex) {
                fLogger.Error(ex);
            }
            finally {
                if (token != null) {
                    fPubSub.Unsubscribe<SelectDone>(token);
                }
            }

            return resourceId;
        }

        /// <summary>
        /// Maps task codes to localized titles. Codes 0 and 3 and every unlisted code share the
        /// file-selection title.
        /// </summary>
        private string _Title(long task) {
            switch (task) {
                case 0:
                    return fNls.DlgTitleSelectFile;

                case 1:
                    return fNls.DlgTitleOpen;

                case 2:
                    return fNls.DlgTitleCreate;

                case 3:
                    return fNls.DlgTitleSelectFile;

                case 111:
                    return fNls.DlgTitleElementWithContentReference;

                case 112:
                    return fNls.DlgTitleContentReference;

                case 113:
                    return fNls.DlgTitleCrossReference;

                case 114:
                    return fNls.DlgTitleFileReference;

                case 115:
                    return fNls.DlgTitleRelatedLinkToTopic;

                case 116:
                    return fNls.DlgTitleRelatedLinkToFile;

                case 117:
                    return fNls.DlgTitleImageReference;

                case 118:
                    return fNls.DlgTitleObjectReference;

                case 119:
                    return fNls.DlgTitleFigureWithTitle;

                case 120:
                    return fNls.DlgTitleTopicReference;

                case 121:
                    return fNls.DlgTitleMapReference;

                case 122:
                    return fNls.DlgTitleGlossaryReference;

                default:
                    return fNls.DlgTitleSelectFile;
            }
        }

        /// <summary>
        /// The subscription is made before publishing so that a SelectDone raised inside Publish is
        /// seen. The token is passed by ref so the caller's finally can remove it.
        /// </summary>
        private void _Select<TEvent>(ref SubscriptionToken token, TEvent @event, Action<SelectDone> handler) {
            token = fPubSub.SubscribeOne<SelectDone>(handler);
            fPubSub.Publish(@event);
        }

        #endregion

        #region Non mapped action invocation
        /// <summary>
        /// args is JSON with a "task" field plus task-specific fields. Bad JSON, or a missing field
        /// that makes a cast or call throw, is logged and gives an empty string.
        /// </summary>
        public override string DoAction(string args) {
            try {
                var jo = Json.ToObject<dynamic>(args);
                return _DoAction(jo);
            }
            catch (Exception ex) {
                fLogger.Error(ex);
            }

            return string.Empty;
        }
        #endregion


        /// <summary>
        /// The bus events mirror the "--start-operation-group" and "--end-operation-group" actions.
        /// The event form can also carry an id-to-path map for the context.
        /// </summary>
        private void _Handle(StartOperationGroup e) {
            _StartOperationGroupService(e.IdPathMap);
        }

        private void _Handle(StopOperationGroup e) {
            _StopOperationGroupService();
        }

        #region _DoAction
        /// <summary>
        /// Tasks that only change state, and unrecognized tasks, return an empty string. Only the
        /// query-style tasks return values.
        /// </summary>
        private string _DoAction(dynamic args) {
            var task = (string)args.task;

            switch (task) {
                case "--get-lock-status-by-path":
                    
                    return _QueryLockStatusByFilePath((string)args.filepath);
                case "--start-operation-group":
                    _StartOperationGroupService(null);
                    break;
                case "--end-operation-group":
                    _StopOperationGroupService();
                    break;
                case "--export-all":
                    string oid = (string)args.objectId;
                    string folderName = (string)args.folder;
                    return _ExportAll(oid, folderName);
                case "--set-locator-context":
                    // Sets the document used by DoFetch to choose a session; the reset task clears
                    // it.
                    fDocResourceId = (string)args.resourceId;
                    break;
                case "--reset-locator-context":
                    fDocResourceId = null;
                    break;
                case "--can-skip-rebase-ref":
                    string refval = (string)args.refval;
                    return _CanSkipRebaseRef(refval);
                case "--enable-silent-checkin":
                    fSilentCheckinEnabled = true;
                    break;
                case "--disable-silent-checkin":
                    // Disabling sets null rather than false, so Checkin receives no explicit
                    // setting.
                    fSilentCheckinEnabled = null;
                    break;
            }

            return string.Empty;
        }
        /// <summary>
        /// fContext starts a new group, seeded with the map when given; the action form passes
        /// null.
        /// </summary>
        private void _StartOperationGroupService(IDictionary<string, string> idPathMap = null) {
            var m = System.Reflection.MethodBase.GetCurrentMethod().Name;
            fLogger.Debug(m);

            fContext.Start(idPathMap);
        }

        private void _StopOperationGroupService() {
            var m = System.Reflection.MethodBase.GetCurrentMethod().Name;
            fLogger.Debug(m);

            // Clears what fContext recorded during the group.
            fContext.Reset();
        }

        private string _QueryLockStatusByFilePath(string filepath) {
            return null;
        }


        private string _ExportAll(string oid, string folderName) {
            return null;
        }

      

        /// <summary>
        /// Returns the text "true" for references starting with "/" or "http", otherwise "false".
        /// For example, "/sites/a.png" gives "true" and "img.png" gives "false". A null refval
        /// throws, which DoAction turns into an empty string.
        /// </summary>
        private string _CanSkipRebaseRef(string refval) {
            return (refval.StartsWith("/") || refval.StartsWith("http")).ToString().ToLowerInvariant();
        }
        #endregion

        #region Experimented code
        /// <summary>
        /// -1 stands for this adapter's own instance id; any other value is passed through, such as
        /// -2 for file-path locators.
        /// </summary>
        private object _CreateResourceLocator(string resourceId, int instanceId = -1) {
            return fCore.createCRresourceLocator(resourceId, instanceId == -1 ? fAdapterId : instanceId);
        }

        /// <summary>
        /// Pairs a locator for the resource id with a second locator for the local file path, built
        /// with instance id -2, into one location for the host.
        /// </summary>
        private object _CreateTotalResourceLocation(string resourceId, string filepath) {
            var v1 = _CreateResourceLocator(resourceId, -1);
            var v2 = _CreateResourceLocator(filepath, -2);
            return fCore.createTotalResourceLocation(v1, v2, true);
        }

        private object _CreateSelectionBasicResult(string result) {
            return result.HasValue() ? _CreateSelectionBasicResult(new[] { result }) : _CreateSelectionBasicResult((IEnumerable<string>)null);
        }

        /// <summary>
        /// Null and empty strings are skipped, so a null input yields an empty list, never a list
        /// holding an empty entry.
        /// </summary>
        private object _CreateSelectionBasicResult(IEnumerable<string> resultStrings = null) {
            var listOfStrings = fCore.createListOfStrings();

            resultStrings?
                .Where(s => !string.IsNullOrEmpty(s))
                .ForEach(s => listOfStrings.add(s));

            return fCore.createSelectionBasicResult(null, listOfStrings);
        }

        /// <summary>
        /// Reads the host's role iterator by calling next() until it returns null or an empty
        /// string, which ends the list.
        /// </summary>
        private static IEnumerable<string> _ConvertResourceRolesToStrings(dynamic resourceRoles) {
            var ret = new List<string>();
            if (resourceRoles != null) {
                var r = resourceRoles.next();
                while (!string.IsNullOrEmpty(r)) {
                    ret.Add(r);
                    r = resourceRoles.next();
                }
            }

            return ret;
        }

        private object _ConvertStringsToResourceRoles(IEnumerable<string> strings) {
            dynamic resourceRoles = fCore.createListOfStrings();
            strings.ForEach(s => {
                resourceRoles.add(s);
            });
            return resourceRoles;
        }

        private static ResourceId _ToResourceId(dynamic resourceLocator) {
            return new ResourceId(resourceLocator.resourceId);
        }

        /// <summary>
        /// Only 0 means view; every other value, -1 and 1 included, means edit.
        /// </summary>
        private static OpenMode _ToOpenMode(long openFor) {
            return openFor == 0L ? OpenMode.View : OpenMode.Edit;
        }

        private static OpenMode _ToOpenMode(bool openForEdit) {
            return openForEdit ? OpenMode.Edit : OpenMode.View;
        }
        #endregion

        #region CMS Users' Commands
        /// <summary>
        /// Recovery is possible only when the file named by the pseudo locator still exists and the
        /// cache maps that file path to a chronicle id.
        /// </summary>
        public override bool CanRecoverFromPseudoLocator(dynamic pseudoLocator) {
            if (pseudoLocator == null) {
                return false;
            }

            var m = System.Reflection.MethodBase.GetCurrentMethod().Name;
            fLogger.Info($"{m}({pseudoLocator.resourceId})");

            // Can recover only if the real file still exists.
            var rid = _ToResourceId(pseudoLocator);
            if (!File.Exists(rid.Path)) {
                return false;
            }

            var oid = _FindObjectIdFromCache(rid);
            return !string.IsNullOrEmpty(oid);
        }

        /// <summary>
        /// Looks up the chronicle id cached for the pseudo locator's file path and builds a locator
        /// from it with this adapter's id.
        /// </summary>
        public override object RecoverLocatorFromPseudoLocator(dynamic pseudoLocator) {
            if (pseudoLocator == null) {
                return null;
            }

            var m = System.Reflection.MethodBase.GetCurrentMethod().Name;
            fLogger.Info($"{m}({pseudoLocator.resourceId})");
            
            var rid = _ToResourceId(pseudoLocator);
            // Find realfile OID based on rid
            var oid = _FindObjectIdFromCache(rid);

            return _CreateResourceLocator(rid.ToLocatorValue(oid));
        }

        /// <summary>
        /// A path that is already a local file is returned at once as a location. An empty path
        /// gives null. Anything else goes through the cache and open logic.
        /// </summary>
        public override object PrepareToOpenResource(dynamic resourceLocator, bool getLatest, bool getDependents, long openFor) {
            var m = System.Reflection.MethodBase.GetCurrentMethod().Name;
            fLogger.Info($"{m}({resourceLocator.resourceId}, {openFor})");

            var rid = _ToResourceId(resourceLocator);
            string path = rid.Path;
            
            if (File.Exists(path)) {
                return _CreateTotalResourceLocation(rid.Value, path);
            }

            if (!path.HasValue()) {
                return null;
            }

            return _PrepareToOpenResource(getLatest, getDependents, openFor, rid);
        }

        /// <summary>
        /// A file path already recorded in the operation group is reused without any request.
        /// Otherwise the resource is checked out or fetched, and its local file must exist. The
        /// id-to-file mapping is then recorded, and an edit also publishes CloseViewedDoc for the
        /// id.
        /// </summary>
        private object _PrepareToOpenResource(bool getLatest, bool getDependents, long openFor, ResourceId rid) {
            var temp = fContext.FindFilePath(rid.Path);
            if (temp.HasValue()) {
                return _CreateTotalResourceLocation(rid.Path, temp);
            }

            var resourceId = _OpenResource(getLatest, getDependents, openFor, rid.Path);

            if (!resourceId.HasValue()) {
                return null;
            }

            var openForEdit = _ToOpenMode(openFor) == OpenMode.Edit;
            var path = GetCachedFilePath(resourceId, openForEdit);

            if (!path.HasValue() || !File.Exists(path)) {
                return null;
            }

            // Recording here lets a repeated open of the same path within the group return early
            // through FindFilePath.
            fContext.RecordIdPath(rid.Path, path);
            if (_ToOpenMode(openFor) == OpenMode.Edit) {
                fPubSub.Publish(new CloseViewedDoc(CommandId, resourceId));
            }
            return _CreateTotalResourceLocation(resourceId, path);
        }

        /// <summary>
        /// openFor -1 and 1 check the resource out; every other value fetches it.
        /// </summary>
        private string _OpenResource(bool getLatest, bool getDependents, long openFor, string resourceId) {
            if (openFor == -1 || openFor == 1) {
                return DoCheckOut(resourceId, getDependents);
            }
            
            return DoFetch(resourceId, getLatest, getDependents);
        }

        /// <summary>
        /// For a unique id it returns the editing path or the view path. On a view miss it fetches
        /// with getLatest set and retries with the returned id. For an absolute URL it tries the
        /// cache by URL without query, then fetches with the "pid" and takes the view path of the
        /// returned id. Other forms give an empty string.
        /// </summary>
        public override string GetCachedFilePath(string resourceId, bool openForEdit) {
            var m = System.Reflection.MethodBase.GetCurrentMethod().Name;
            fLogger.Info($"{m}({resourceId}, {openForEdit})");

            var ret = string.Empty;
            var uid = resourceId;
            if (_IsUniqueId(uid)) {
                ret = _GetCachedFilePath(uid, openForEdit);
                if (!ret.HasValue() && !openForEdit) {
                    uid = DoFetch(resourceId, true, false);
                    ret = _GetCachedFilePath(uid, openForEdit);
                }
                fLogger.Info($"{m}({resourceId}, {openForEdit}) => {ret}");
            }
            else if (_IsAbsoluteUrl(resourceId)) {
                var ru = resourceId.RemoveQueryStringAndFragment();
                var rid = new ResourceId(ru);
                var ci = _FindCacheInfo(rid);
                ret = ci.FilePath;
                if (ret.HasValue()) {
                    fLogger.Info($"{m}({resourceId}, {openForEdit}) => {ret}");
                    return ret;
                }

                // Absolute URI: SharePoint://consle/...
                //               http(s)://xxx/yyy/zzz
                // get pid
                var pid = UriExtensions.GetQueryValue(resourceId, "pid");
                if (!pid.HasValue()) {
                    return ret;
                }

                SubscriptionToken token = null;
                try {
                    token = fPubSub.SubscribeOne<FetchDone>(e => {
                        uid = e.ChronicleId;
                        ret = _GetCachedFilePath(uid, false);
                        fLogger.Info($"{m}({resourceId}, {openForEdit}) => {ret}");
                    });
                    var fileRequest = new FetchFileByUrl(CommandId, ru, pid);
                    fPubSub.Publish(fileRequest);
                }
                catch (Exception ex) {
                    fLogger.Error(ex);
                }
                finally {
                    fPubSub.Unsubscribe<FetchDone>(token);
                }
            }

            return ret;

        }

        /// <summary>
        /// Edit mode returns a path only while the entry is being edited; view mode asks for the
        /// cached file path by chronicle id.
        /// </summary>
        private string _GetCachedFilePath(string resourceId, bool openForEdit) {
            var ret = string.Empty;
            var rid = new ResourceId(resourceId);
            if (openForEdit) {
                ret = _FindEditingPath(rid);
            }
            else {
                ret = _FindFilePath(rid);
            }

            return ret;
        }

        private void _AuditGetCachedFilePath(string methodName, int pos, string resourceId, bool openForEdit, string filepath = "") {
            fLogger.Debug($"{methodName} - {pos} - {resourceId} - {openForEdit} - {filepath}");
        }
        #endregion

        #region Code Wait For Refactorying
        /// <summary>
        /// The FindObject query is filled in place by its handler during Publish; Object stays null
        /// when nothing answers.
        /// </summary>
        private ICmsObject _FindObject(string uniqueId) {
            var q = new FindObject(uniqueId);
            fPubSub.Publish(q);
            return q.Object;
        }

        /// <summary>
        /// q is dynamic because the id and URL queries expose the same property names. The result
        /// is never null; IsValid is false when no object was found.
        /// </summary>
        private CacheInfo _FindCacheInfo(ResourceId rid) {
            dynamic q;
            
            // server path to find exist object first, then url (filepath excluded)
            if (_IsUniqueId(rid.Path)) {
                var uid = rid.Path;
                q = _FindCacheInfoById(uid);
            }
            // url to find exist object first
            else {
                var url = rid.Path;
                q = new FindCacheInfoByUrl() { Url = url };
                fPubSub.Publish((FindCacheInfoByUrl)q);
            }

            var ret = new CacheInfo();
            ret.Object = (ICmsObject)q.Object;
            ret.FilePath = (string)q.FilePath;
            ret.IsEditing = (bool)q.IsEditing;
            ret.Session = (ISession)q.Session;

            return ret;
        }

        /// <summary>
        /// An entry that is not being edited gives an empty string, even when a file path is
        /// cached.
        /// </summary>
        private string _FindEditingPath(ResourceId rid) {
            var ci = _FindCacheInfo(rid);
            
            if (!ci.IsEditing) {
                return string.Empty;
            }

            return ci.FilePath;
        }

        private FindCacheInfoById _FindCacheInfoById(string uid) {
            var q = new FindCacheInfoById() { ChronicleId = uid };
            fPubSub.Publish(q);
            return q;
        }

        private string _FindObjectIdFromCache(ResourceId rid) {
            return _FindObjectIdFromCache(rid.Path);
        }

        /// <summary>
        /// Maps a local file path back to the chronicle id cached for it; an unknown path leaves
        /// ChronicleId as the query left it.
        /// </summary>
        private string _FindObjectIdFromCache(string path) {
            var q = new FindCacheInfoByPath() { FilePath = path };
            fPubSub.Publish(q);
            return q.ChronicleId;
        }

        private string _FindFilePath(ResourceId rid) {
            return _FindFilePath(rid.Path);
        }

        private string _FindFilePath(string oid) {
            var q = new FindFilePath() { ChronicleId = oid };
            fPubSub.Publish(q);
            return q.FilePath;
        }

        #endregion        

        #region Link Encoding/Decoding (PART 2, CRITICAL)
        /// <summary>
        /// Builds an absolute URL for a reference relative to a document id. A Guid gives an empty
        /// string and an absolute URL passes through unchanged. Other paths are joined to the site
        /// URL from the document's cache entry, and an empty string is returned when that entry has
        /// no site URL.
        /// </summary>
        private string _CreateResourceUrl(ResourceId rid, ResourceId docRid) {
            return _CreateResourceUrl(rid.Path, docRid.Path);
        }

        /// <summary>
        /// resourceId and docId are DIFFERENT!
        /// </summary>
        /// <param name="resourceId"></param>
        /// <param name="docUid"></param>
        /// <returns></returns>
        private string _CreateResourceUrl(string resourceId, string docUid) {
            var m = System.Reflection.MethodBase.GetCurrentMethod().Name;

            // Resource Id Is Not Supposed to be UniqueId even if it is "pre-post processed"
            if (_IsUniqueId(resourceId)) {
                fLogger.Info($"{m}({resourceId}, {docUid}) - resourceId is UniqueId - not resolved to url");
                return string.Empty;
            }

            var ce = _FindCacheInfoById(docUid);

            // 请双方注意 ！！！ ！！！ ！！！ ！！！ ！！！ ！！！ ！！！ ！！！ ！！！ 
            // 不要到 UniqueID 这一层
            if (_IsAbsoluteUrl(resourceId)) {
                return resourceId;
            }
            // Server relative Path (From engineer tier...)
            // Example) /SharePoint/teams/site/library/image.gif

            string path;

            // remove SharePoint folder if it is absolute url with sharepoint folder
            if (resourceId.StartsWith("/")) {
                // A path starting with the fixed folder prefix loses that prefix along with its
                // leading slash. For example, "/<prefix>/teams/site/image.gif" becomes
                // "teams/site/image.gif" before it is joined to the site URL.
                path = resourceId;
                var sharepoint = "/SharePoint/";
                if (resourceId.StartsWith(sharepoint)) {
                    // remove /sharepoint/
                    path = path.Substring(sharepoint.Length);
                }
            }
            else {
                // resourceId is relative to the cache document's url
                var docPath = ce.ParentRelativeUrl;

                // Input: relative.png
                //     doc: /images
                // output: /images/relative.png, 逆序遍历最后一个 / 后面的文件
                path = resourceId.MakeAbsoluteUriPath(docPath);
            }

            // The join uses the site URL of the containing document, not of the reference. For
            // example, a relative "relative.png" under "/images" is joined as
            // "/images/relative.png".
            var siteUrl = ce.SiteUrl;
            if (siteUrl.HasValue()) {
                var url = siteUrl.ConcatUrlSegment(path);
                fLogger.Info($"{m}({resourceId}, {docUid}) - {path} - {url}");
                return url;
            }

            fLogger.Info($"{m}({resourceId}, {docUid}) - Cannot find cache line {docUid}");
            return string.Empty;
        }

        private string _ToServerRelativeUrl(string ridPath) {
            var path = string.Empty;
            if (_IsAbsoluteUrl(ridPath)) {
                var uri = new Uri(ridPath, UriKind.Absolute);
                path = uri.AbsolutePath.RemoveQueryStringAndFragment();
            }
            else if (ridPath.StartsWith("/")) {
                path = ridPath.RemoveQueryStringAndFragment();
            }
            return Uri.UnescapeDataString(path);
        }
        #endregion

        #region Util
        /// <summary>
        /// Any format Guid.TryParse accepts counts, with or without braces or hyphens. Null is
        /// treated as empty, so it is not a Guid.
        /// </summary>
        private bool _IsUniqueId(string s) {
            Guid uid;
            return Guid.TryParse(s ?? string.Empty, out uid);
        }

        /// <summary>
        /// Uri.TryCreate also accepts rooted local paths such as "C:\a\b.xml" as absolute file
        /// URIs, so these take the URL branches too. Null is treated as empty.
        /// </summary>
        private bool _IsAbsoluteUrl(string s) {
            Uri result;
            return Uri.TryCreate(s ?? string.Empty, UriKind.Absolute, out result);
        }

        private bool _IsServerRelativeUrl(string s) {
            return s?.StartsWith("/") ?? false;
        }

        #endregion

        #region Misc
        /// <summary>
        /// fPubSub must already be resolved by Connect, since publishing here does not guard
        /// against null.
        /// </summary>
        public override void SetAdapterInstanceId(int adapterInstanceId) {
            fAdapterId = adapterInstanceId;
            // The instance id must be set before locators are created. Other components learn the
            // id through AdapterReady.
            fPubSub.Publish(new AdapterReady(CommandId, fAdapterId));
        }

        public override int GetAdapterInstanceId() {
            return fAdapterId;
        }

        public override void SetCoreInstance(object core) {
            fCore = core;
        }

        public override bool Activate() {
            return true;
        }

        public override bool Deactivate() {
            return true;
        }

        /// <summary>
        /// Purges every bus subscription, then clears the instance's fields by reflection, so the
        /// adapter cannot be used afterwards.
        /// </summary>
        public override void ShutDown() {
            fPubSub?.Purge();
            ReflectionExtensions.Nullify(this);
        }

        /// <summary>
        /// A unique id yields the file type of its object's format. An existing local file yields
        /// the type from its own path. Anything else yields an empty role list.
        /// </summary>
        public override object GetResourceRoles(string resourceId) {
            var ret = new List<string>();
            if (_IsUniqueId(resourceId)) {
                var ce = _FindObject(resourceId);
                if (ce != null) {
                    ret.Add(ce.Format.ToFileType());
                }
            }
            else if (resourceId.FileExists()) {
                ret.Add(resourceId.ToFileType());
            }
            return _ConvertStringsToResourceRoles(ret);
        }

        public override int Login(string userName, string password) {
            return 1;
        }

        public override void Logout() {
        }

        public override int GetLoginStatus() {
            return 0;
        }

        /// <summary>
        /// Snapshot of one cache lookup. IsValid and ChronicleId both depend only on whether an
        /// object was found.
        /// </summary>
        private class CacheInfo {
            public ICmsObject Object { get; set; }
            public string ChronicleId => Object?.ChronicleId;
            public string FilePath { get; set; }
            public bool IsEditing { get; set; }
            public ISession Session { get; set; }
            public bool IsValid => Object != null;
        }

        private bool _EnsureLogin() {
            return false;
        }
        #endregion
        #endregion


        /// <summary>
        /// One context per adapter, started and reset by operation-group events and actions. It
        /// holds the path-to-uid records from URL fetches, the id-to-file records from opens, and
        /// the records from ContentAccessed.
        /// </summary>
        readonly OperationContext fContext = new OperationContext();
    }
}
