/*
 * Exposes a COM-visible connector through which a host editor works with a server-backed document
 * repository. Almost every call is turned into an event published on fPubSub. Subscribers fill in
 * fields of that event, and the connector reads those fields back after Publish returns. State
 * shared across calls: fLoginStatus changes only in the handlers for the login events this class
 * subscribes to, and the site location is held by fLinkConverter and fHostLocation. fCoreInstance
 * is the late-bound host object that builds every locator and string list handed back. Configure
 * or Logout gives fLinkConverter its site, every login is refused while it reports none, and
 * SetCoreInstance must run before any call that builds a host result.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Practices.Unity;
using Newtonsoft.Json;
using DalveRo.Library;
using DalveRo.Library.Extension;
using DalveRo.Library.Log;
using DalveRo.Library.Model;
using DalveRo.Library.Util;
using DalveRo.Library.Work;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Connector.Link;
using DalveRo.SP.Connector.Model;
using DalveRo.SP.Data;
using File = System.IO.File;

#endregion

namespace DalveRo.SP.Connector.Core
{
    /// <summary>
    /// ClassInterfaceType.None makes COM clients see only the implemented interfaces, not a
    /// generated class interface, and the fixed Guid is the class id COM registers for this type.
    /// </summary>
    [ComVisible(true)]
    [Guid("DA760FE9-C4EE-4D00-A3BA-D4951BBD4EA5")]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class SpConnector : IConnector
    {
        private readonly IXLogger fLogger;
        private readonly IPubSub fPubSub;

        /// <summary>
        /// Supplies the localized dialog titles, indexed by NlsKey, for the resource actions and
        /// the chooser titles.
        /// </summary>
        private readonly IL10NService fL10NService;

        /// <summary>
        /// Holds the current site location and converts repository paths into cache ids, locators
        /// and resource ids; its HasSiteLocation gates every login attempt.
        /// </summary>
        private readonly ILinkConverter fLinkConverter;

        /// <summary>
        /// Told about each login whose result is Succeeded; its exceptions are logged and never
        /// reach the caller.
        /// </summary>
        private readonly IAdapterHooks fAdapterHook;

        private readonly ISpConnectorService fConnectorService;

        /// <summary>
        /// Consulted before the server for latest ids and fetched file paths, and given each new
        /// answer afterwards; the DoAction tasks start and reset it.
        /// </summary>
        private readonly IOperationGroupService fOperationGroupService;
        private readonly ISpConfig fConfig;
        private readonly ChooserTitles fChooserTitles;

        /// <summary>
        /// Prefix put before server-relative urls in _ConvertRelativeUrlToResourceId. It is null
        /// until Configure or Logout runs, and C# string concatenation treats null as empty, so
        /// until then the relative url comes back unchanged.
        /// </summary>
        private string fHostLocation;

        /// <summary>
        /// Stays -1 until SetAdapterInstanceId runs; _CreateResourceLocator and the save-and-close
        /// request pass this value to the host as it is.
        /// </summary>
        private int fAdapterInstanceId = -1;

        /// <summary>
        /// Late-bound host object; it is null before SetCoreInstance and after ShutDown, and
        /// calling a member through a null dynamic throws a RuntimeBinderException.
        /// </summary>
        private dynamic fCoreInstance;

        private int fMemoryPressure;

        /// <summary>
        /// Holds one of the LoginStatus codes; GetLoginStatus returns it as it stands.
        /// </summary>
        private int fLoginStatus = LoginStatus.NotLoggedIn;

        public SpConnector(IXLogger logger,
            IL10NService l10NService,
            IPubSub pubsub,
            ILinkConverter linkConverter,
            IAdapterHooks adapterHook,
            ISpConnectorService connectorService,
            IOperationGroupService operationGroupService,
            ISpConfig spConfig)
        {
            // Every field is assigned before _SubscribeEvents, because a handler may run as soon
            // as it is subscribed and reads these fields.
            fLogger = logger;
            fL10NService = l10NService;
            fPubSub = pubsub;
            fLinkConverter = linkConverter;
            fAdapterHook = adapterHook;
            fConnectorService = connectorService;
            fOperationGroupService = operationGroupService;
            fConfig = spConfig;

            // Maps each ShowChooserTasks value to a localized dialog title.
            fChooserTitles = new ChooserTitles(fL10NService);

            _SubscribeEvents();
        }

        #region Events handling

        /// <summary>
        /// Answers a connection request. It marks the event not configured when there is no site,
        /// and marks it completed when the login result is anything but Failed; after a failed
        /// login the event gets neither mark.
        /// </summary>
        private void _OnConnectionRequested(ConnectionRequestedEvent evt)
        {
            if (!_HasSiteLocation)
            {
                evt.MarkNotConfigured();
                return;
            }

            if (_EnsureLoggedIn(evt.PreLoginCallback, evt.PostLoginCallback))
            {
                evt.MarkCompleted();
            }
        }

        /// <summary>
        /// Reapplies the configuration already loaded in fConfig; unlike Reconfig it does not call
        /// fConfig.Reload first.
        /// </summary>
        private void _OnConfigReloaded(ConfigReloadedEvent evt)
        {
            _UpdateWithConfigs();
        }

        /// <summary>
        /// Logout() publishes this same event, so it ends up here as well. The status is reset
        /// before the documents of this adapter instance are asked to save and close.
        /// </summary>
        private void _OnLogoutRequested(LogoutRequestedEvent evt)
        {
            fLoginStatus = LoginStatus.NotLoggedIn;
            _SaveAndCloseOpenedDocuments();
        }

        private void _OnLoginCompleted(LoginCompletedEvent evt)
        {
            fLoginStatus = LoginStatus.LoggedIn;
        }

        private void _OnLoginFailed(LoginFailedEvent evt)
        {
            fLoginStatus = LoginStatus.Failed;
        }

        private bool _HasSiteLocation
        {
            get { return fLinkConverter.HasSiteLocation; }
        }

        private void _SubscribeEvents()
        {
            fPubSub.Subscribe<ConnectionRequestedEvent>(_OnConnectionRequested);

            fPubSub.Subscribe<ConfigReloadedEvent>(_OnConfigReloaded);

            fPubSub.Subscribe<LogoutRequestedEvent>(_OnLogoutRequested);

            fPubSub.Subscribe<LoginCompletedEvent>(_OnLoginCompleted);

            fPubSub.Subscribe<LoginFailedEvent>(_OnLoginFailed);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Publishes a fresh LoginRequestedEvent on every call, including when already logged in,
        /// and leaves it to the subscribers to decide what that takes. Without a site it returns
        /// false and publishes nothing.
        /// </summary>
        private bool _EnsureLoggedIn(Action<ActionResult> preCallback = null, Action<ActionResult> postCallback = null)
        {
            if (!_HasSiteLocation)
            {
                return false;
            }

            var evt = new LoginRequestedEvent
            {
                SiteLocation = SiteLocation,
                PreLoginCallback = preCallback,
                PostLoginCallback = postCallback
            };

            return _RaiseAndHandleLoginRequest(evt);
        }

        /// <summary>
        /// The hook is told only on Succeeded, yet any result other than Failed counts as logged in
        /// for the caller.
        /// </summary>
        private bool _RaiseAndHandleLoginRequest(LoginRequestedEvent evt)
        {
            _RaiseEvent(evt);

            if (evt.ActionResult == ActionResult.Succeeded)
            {
                _NotifyHookPostLogin(evt);
            }

            return evt.ActionResult != ActionResult.Failed;
        }

        private void _NotifyHookPostLogin(LoginRequestedEvent evt)
        {
            // A throwing hook, or a null ConnectionInfo or UserInfo, is logged here so that it
            // does not turn a successful login into a failure.
            try
            {
                var connectionInfo = evt.ConnectionInfo;
                fAdapterHook.postLogin(connectionInfo.Credentials,
                    connectionInfo.UserInfo.UserName,
                    connectionInfo.UserInfo.DomainName,
                    evt.SiteLocation);
            }
            catch (Exception e)
            {
                fLogger.Error(e);
            }
        }

        private void _RaiseEvent<TEvent>(TEvent evt)
        {
            fPubSub.Publish(evt);
        }

        private static bool _HasImageRole(IEnumerable<string> resourceRoles)
        {
            // The match is exact and case-sensitive, so "image file" does not select images.
            return resourceRoles != null && resourceRoles.Any(resourceRole => resourceRole.Equals("Image File"));
        }

        private void _TriggerGarbageCollection()
        {
            ++fMemoryPressure;

            if (fConfig.MemoryThreshold > 0 && fMemoryPressure > fConfig.MemoryThreshold)
            {
                fMemoryPressure = 0;

                MemoryUtilities.Collect();
            }
        }

        private ICacheId _ToCacheId(ResourceId resourceId)
        {
            // Only the path is used, so ids that differ only in what ApplyFragment adds share one
            // cache id.
            return fLinkConverter.ToCacheId(resourceId.Path);
        }

        #endregion

        /// <summary>
        /// Splits the id, resolves its path against the containing document, reattaches the part
        /// ApplyFragment restores, and wraps the result in a host locator; fCoreInstance must be
        /// set.
        /// </summary>
        public dynamic ConvertDocResourceIdIntoResourceLocator(string resourceId, string documentResourceId)
        {
            var rid = new ResourceId(resourceId);

            var localResourceId = fLinkConverter.ToResourceLocator(rid.Path, documentResourceId);

            return _CreateResourceLocator(rid.ApplyFragment(localResourceId));
        }

        /// <summary>
        /// Same resolution as the locator version, but returns the id string and needs no host
        /// object.
        /// </summary>
        public string InternalizeResourceId(string resourceId, string documentResourceId)
        {
            var rid = new ResourceId(resourceId);

            var localResourceId = fLinkConverter.ToResourceId(rid.Path, documentResourceId);

            return rid.ApplyFragment(localResourceId);
        }

        public string NormalizeToDocResourceId(string resourceId)
        {
            // Returns only the parsed Path, so whatever ApplyFragment reattaches elsewhere is
            // dropped here.
            return new ResourceId(resourceId).Path;
        }

        public string GetLatestResourceId(string resourceId)
        {
            var rid = new ResourceId(resourceId);

            // A remembered answer from the operation group wins over the server query.
            var uri = fOperationGroupService.FindLatestResourceId(rid.Path);

            if (uri != null)
            {
                return uri;
            }

            var oLocator = new SpLocator(rid.Path);

            // The server returns a relative url; null or empty passes through the conversion
            // unchanged.
            var relativeUrl = fConnectorService.QueryResourceId(oLocator);

            uri = _ConvertRelativeUrlToResourceId(relativeUrl);

            // The answer is recorded even when it is null or empty.
            fOperationGroupService.RecordLatestResourceId(rid.Path, uri);

            return uri ?? string.Empty;
        }

        public string GetChronicleResourceId(string resourceId)
        {
            return resourceId;
        }

        /// <summary>
        /// All three arguments go unread; the site comes from fConfig. The site is applied directly
        /// here, while Reconfig can move it only through Logout.
        /// </summary>
        public IConnector Configure(string siteLocation, string configLocation, string privateData)
        {
            _InitializeLocation();

            fPubSub.Publish(new SiteLocationAcquiredEvent(fConfig.SiteLocation));

            return this;
        }

        public bool Reconfig(string configLocation)
        {
            // Reloading may end in Logout when the configured site changed, so the event that
            // follows carries the new site.
            _ReloadConfig();

            fPubSub.Publish(new SiteLocationAcquiredEvent(fConfig.SiteLocation));

            return true;
        }

        private void _InitializeLocation()
        {
            // The converter and the host prefix are both taken from the same configured site,
            // which keeps resource ids and relative urls consistent.
            fLinkConverter.SiteLocation = fConfig.SiteLocation;

            fHostLocation = fConfig.SiteLocation.ToHostLocation();
        }

        private void _ReloadConfig()
        {
            fConfig.Reload();

            _UpdateWithConfigs();
        }

        private bool _SiteLocationUpdated
        {
            // Must be read after fConfig.Reload and before _InitializeLocation, since the latter
            // copies the configured site into the converter and would make the two always equal.
            get { return !fLinkConverter.SameSiteLocation(fConfig.SiteLocation); }
        }

        private void _UpdateWithConfigs()
        {
            // The reference mode is applied on both branches, before the site check.
            _UpdateLinkConverter();

            if (_SiteLocationUpdated)
            {
                // Logout applies the new site and triggers the save-and-close of open documents
                // through its own event.
                Logout();
            }
            else
            {
                _ReloadCache();
            }
        }

        private void _UpdateLinkConverter()
        {
            fLinkConverter.UpdateDefaultRefMode(fConfig.ReferenceMode);
        }

        private void _ReloadCache()
        {
            var evt = new ReloadCacheRequestedEvent(fLinkConverter.SiteLocation);

            fPubSub.Publish(evt);

            // A subscriber sets this flag on the event when the reload needs the open documents
            // saved and closed.
            if (evt.ShouldSaveAndCloseDocuments)
            {
                _SaveAndCloseOpenedDocuments();
            }
        }

        private void _SaveAndCloseOpenedDocuments()
        {
            // Scoped to this adapter's instance id, which is -1 when SetAdapterInstanceId has not
            // run.
            fPubSub.Publish(new SaveAndCloseOpenedDocumentsRequestedEvent(fAdapterInstanceId));
        }

        public dynamic ShowChooser(long task, dynamic mimeTypes, dynamic resourceRoles, bool multipleSelection)
        {
            // Each overload fills its missing arguments with null and forwards until
            // ShowChooserWithContextEx does the work.
            return ShowChooserEx(task, mimeTypes, resourceRoles, multipleSelection, null, null);
        }

        public dynamic ShowChooserEx(long task, dynamic mimeTypes, dynamic resourceRoles, bool multipleSelection,
            string hintString, dynamic hintLocator)
        {
            return ShowChooserWithContextEx(task, mimeTypes, resourceRoles, multipleSelection, null, hintString,
                hintLocator);
        }

        public dynamic ShowChooserWithContext(long task, dynamic mimeTypes, dynamic resourceRoles, bool multipleSelection,
            string documentResourceId)
        {
            return ShowChooserWithContextEx(task, mimeTypes, resourceRoles, multipleSelection, documentResourceId, null, null);
        }

        public dynamic ShowChooserWithContextEx(long task, dynamic mimeTypes, dynamic resourceRoles, bool multipleSelection,
            string documentResourceId, string hintString, dynamic hintLocator)
        {
            // Without a login the host still gets a valid, empty selection result, not null.
            if (!_EnsureLoggedIn())
            {
                return _CreateSelectionBasicResult();
            }

            IEnumerable<string> resultStrings = null;

            // Runs outside the try, so an exception from parsing a subtask mime type reaches the
            // caller; it also advances the caller's mimeTypes iterator.
            var shouldShowTask = _ConvertToChooserTask(task, mimeTypes);

            try
            {
                // _HandleSelectFileTask returns a deferred Select. Its url conversion runs later,
                // while _CreateSelectionBasicResult enumerates it outside this try, but a null
                // SelectedUrls throws here and is logged.
                resultStrings = _ShowChooser(shouldShowTask, resourceRoles, hintLocator);
            }
            catch (Exception ex)
            {
                fLogger.Error(ex);
            }

            return _CreateSelectionBasicResult(resultStrings);
        }

        /// <summary>
        /// The action result is discarded and any failure is only logged, so the caller cannot tell
        /// whether the dialog showed.
        /// </summary>
        public void ShowDocumentProperties(string resourceId)
        {
            if (!_EnsureLoggedIn())
            {
                return;
            }

            try
            {
                var rid = new ResourceId(resourceId);

                var evt = new ResourceActionRequestedEvent(rid.Path, ResourceAction.ShowMetadataForChecksoutResource)
                {
                    DialogTitle = fL10NService[NlsKey.PropertiesDialogTitle]
                };

                _DoAction(evt, rid);
            }
            catch (Exception ex)
            {
                fLogger.Error(ex);
            }
        }

        private IEnumerable<string> _ShowChooser(ShowChooserTasks task, dynamic resourceRoles, dynamic hintLocator)
        {
            switch (task)
            {
                case ShowChooserTasks.Create:
                    // Create with a hint locator imports the local file the hint names; Create
                    // without one makes a new document; every other task opens the selection
                    // dashboard.
                    return hintLocator == null ? _HandleCreateFileTask(task) : _HandleImportLocalFileTask(task, hintLocator);
                default:
                    return _HandleSelectFileTask(task, resourceRoles);
            }
        }

        private IEnumerable<string> _HandleCreateFileTask(ShowChooserTasks task)
        {
            var evt = new DocumentCreationRequestedEvent
            {
                DialogTitle = fChooserTitles[task]
            };

            fPubSub.Publish(evt);

            // A single-element collection holding the host-prefixed path of the new node, or an
            // empty array when no node was created.
            return evt.NewNodeId != null
                ? _ConvertRelativeUrlToResourceId(evt.NewNodeId.Path).AsCollection()
                : new string[0];
        }

        private IEnumerable<string> _HandleImportLocalFileTask(ShowChooserTasks task, dynamic hintLocator)
        {
            var evt = new DocumentImportRequestedEvent
            {
                DialogTitle = fChooserTitles[task],
                LocalFilePath = hintLocator == null ? null : (string) hintLocator.resourceID
            };

            fPubSub.Publish(evt);

            // An empty or null NewNodeUrl means nothing was imported.
            return !string.IsNullOrEmpty(evt.NewNodeUrl) ? _ConvertRelativeUrlToResourceId(evt.NewNodeUrl).AsCollection() : new string[0];
        }

        private IEnumerable<string> _HandleSelectFileTask(ShowChooserTasks task, dynamic resourceRoles)
        {
            var evt = new ShowDashboardRequestedEvent
            {
                Role = _QueryDashboardRole(task),
                SelectImages = _HasImageRole(_ConvertResourceRolesToStrings(resourceRoles))
            };

            evt.DialogTitle = fChooserTitles[task];

            _RaiseEvent(evt);

            // Anything other than a check-out marks the selection read-only by adding to the
            // caller's role list, when it gave one. This relies on that list being mutable and
            // shared with the host.
            if (evt.ActionKey != ResourceAction.CheckOut && resourceRoles != null)
            {
                resourceRoles.add("-dalvero-readonly-doc");
            }

            // Deferred: fHostLocation is read when the host result is built, not here.
            return evt.SelectedUrls.Select(_ConvertRelativeUrlToResourceId);
        }

        private static DashboardRole _QueryDashboardRole(ShowChooserTasks task)
        {
            switch (task)
            {
                // Open is shown as the import role; every other task uses the select role.
                case ShowChooserTasks.Open:
                    return DashboardRole.ImportFile;
                default:
                    return DashboardRole.SelectFile;
            }
        }

        /// <summary>
        /// Task 3 is overloaded: when a mime type starts with the subtask prefix, the real task
        /// number is its last dash-separated segment. E.g. "application/x-dalvero-repo-subtask-2"
        /// yields task 2; an empty or "undefined" segment yields Default. long.Parse throws on any
        /// other non-numeric tail.
        /// </summary>
        private static ShowChooserTasks _ConvertToChooserTask(long task, dynamic mimeTypes)
        {
            const string DalveroTaskPrefix = "application/x-dalvero-repo-subtask-";

            if (task == 3)
            {
                if (mimeTypes != null)
                {
                    // The first mime type with the prefix decides; those before it are consumed
                    // from the caller's iterator and skipped.
                    while (mimeTypes.hasNext())
                    {
                        string type = mimeTypes.next();

                        if (type.StartsWith(DalveroTaskPrefix))
                        {
                            var segments = type.Split('-');
                            var lastSeg = segments.Last();

                            return string.IsNullOrEmpty(lastSeg) || lastSeg.MatchIgnoreCase("undefined")
                                ? ShowChooserTasks.Default
                                : (ShowChooserTasks) long.Parse(lastSeg);
                        }
                    }
                }
            }

            // Any task other than 3, or 3 without a prefixed mime type, is cast directly; an enum
            // cast does not check that the value is defined.
            return (ShowChooserTasks) task;
        }

        #region IRepository Members

        public long GetLastErrorCode()
        {
            return 0;
        }

        public dynamic LastErrorExplanation(string languageTag)
        {
            return string.Empty;
        }

        #endregion

        #region IServer Members

        public string SiteLocation
        {
            // This is the converter's site, which can lag fConfig until Configure or Logout
            // applies it.
            get { return fLinkConverter.SiteLocation; }
        }

        public void ShowDashboard()
        {
            if (!_EnsureLoggedIn())
            {
                return;
            }

            // Role All shows the dashboard for browsing, not for returning a selection.
            fPubSub.Publish(new ShowDashboardRequestedEvent
            {
                Role = DashboardRole.All,
                DialogTitle = "Dashboard"
            });
        }

        public void ShowConfigManager()
        {
            // Needs no login, so the configuration can be fixed before any site works.
            fPubSub.Publish(new ShowConfigManagerRequestedEvent());
        }

        #endregion

        #region IResourceLocator Members

        /// <summary>
        /// -1 stands for this adapter's own instance id; any other value, such as the -2 used for
        /// file locators, is passed to the host unchanged.
        /// </summary>
        private dynamic _CreateResourceLocator(string resourceId, int instanceId = -1)
        {
            return fCoreInstance.createCRresourceLocator(resourceId,
                instanceId == -1 ? fAdapterInstanceId : instanceId);
        }

        private dynamic _CreateTotalResourceLocation(string resourceId, string filepath)
        {
            // The repository id and the local file each get a host locator, then the host pairs
            // them into one total location.
            dynamic locator = _CreateResourceLocator(resourceId);

            dynamic fileLocator = _CreateResourceLocator(filepath, -2);

            return fCoreInstance.createTotalResourceLocation(locator, fileLocator, true);
        }

        private dynamic _CreateSelectionBasicResult(IEnumerable<string> resultStrings = null)
        {
            // Null input gives an empty host list; null and empty strings are filtered out, and
            // the selection is created with a null first argument.
            dynamic result = fCoreInstance.createListOfStrings();

            if (resultStrings != null)
            {
                foreach (var resultString in resultStrings.Where(s => !string.IsNullOrEmpty(s)))
                {
                    result.add(resultString);
                }
            }

            return fCoreInstance.createSelectionBasicResult(null, result);
        }

        private static IEnumerable<string> _ConvertResourceRolesToStrings(dynamic resourceRoles)
        {
            var result = new List<string>();

            if (resourceRoles != null)
            {
                // Reads with next() until it yields null or empty, so an empty role partway
                // through ends the list there.
                var value = resourceRoles.next();

                while (!string.IsNullOrEmpty(value))
                {
                    result.Add(value);

                    value = resourceRoles.next();
                }
            }

            return result;
        }

        private dynamic _ConvertStringsToResourceRoles(IEnumerable<string> strings)
        {
            dynamic resourceRoles = fCoreInstance.createListOfStrings();

            strings.ForEach(s => resourceRoles.add(s));

            return resourceRoles;
        }

        private static ResourceId _ToResourceId(dynamic resourceLocator)
        {
            // The host locator must expose a resourceId member, read here by late binding.
            return new ResourceId(resourceLocator.resourceId);
        }

        private static OpenMode _ToOpenMode(long openFor)
        {
            // 0 opens for reading; any other value, 1 or -1 included, opens for writing.
            return openFor == 0 ? OpenMode.Read : OpenMode.Write;
        }

        private static OpenMode _ToOpenMode(bool openForEdit)
        {
            return openForEdit ? OpenMode.Write : OpenMode.Read;
        }

        private string _ConvertRelativeUrlToResourceId(string relativeUrl)
        {
            // The prefix is joined with no separator added: with fHostLocation "H" and "/x" the
            // result is "H/x". Null and empty come back as given.
            return string.IsNullOrEmpty(relativeUrl) ? relativeUrl : fHostLocation + relativeUrl;
        }

        #endregion

        #region IResourceLocatorActions

        public bool CanRecoverFromPseudoLocator(dynamic pseudoLocator)
        {
            // A null locator, or one whose path is outside the cache folder, is rejected without
            // trying to log in.
            if (pseudoLocator == null)
            {
                return false;
            }

            var resourceId = _ToResourceId(pseudoLocator);

            if (!fConnectorService.IsInCacheFolder(resourceId.Path))
            {
                return false;
            }

            return _EnsureLoggedIn() && fConnectorService.CanRecoverFromFilePath(resourceId.Path);
        }

        public dynamic RecoverLocatorFromPseudoLocator(dynamic pseudoLocator)
        {
            if (pseudoLocator == null)
            {
                return null;
            }

            var resourceId = _ToResourceId(pseudoLocator);

            // Maps a local cache file back to its repository cache id; with no match the locator
            // is built around an empty instance path.
            var cacheId = fConnectorService.QueryCacheIdFromFilePath(resourceId.Path);

            var instancePath = cacheId != null
                ? StringExtensions.ConcatUrlSegment(SiteLocation, cacheId.NixPath)
                : string.Empty;

            return _CreateResourceLocator(resourceId.ApplyFragment(instancePath));
        }
        #endregion

        #region IResourceLocatorActionsWithLocking
        public dynamic PrepareToOpenResource(dynamic resourceLocator, bool getLatest, bool getDependents, long openFor)
        {
            // Login is checked first, even when the locator already names a local file.
            if (!_EnsureLoggedIn())
            {
                return null;
            }

            var resourceId = _ToResourceId(resourceLocator);

            var path = resourceId.Path;

            // A path that already exists on disk is handed back as its own file location, without
            // fetch or check-out.
            if (File.Exists(path))
            {
                return _CreateTotalResourceLocation(resourceId.Value, path);
            }

            if (string.IsNullOrEmpty(path))
            {
                return null;
            }

            return _PrepareToOpenResource(getLatest, getDependents, openFor, resourceId);
        }

        public string GetCachedFilePath(string resourceId, bool openForEdit)
        {
            if (!_EnsureLoggedIn())
            {
                return string.Empty;
            }

            // The cached path is looked up for the requested mode, so a file held only for reading
            // gives empty when openForEdit is true.
            var rid = new ResourceId(resourceId);

            return fConnectorService.QueryCachedFilePath(_ToCacheId(rid), _ToOpenMode(openForEdit));
        }

        private dynamic _PrepareToOpenResource(bool getLatest, bool getDependents, long openFor, ResourceId oResourceId)
        {
            // A fetch already done in this operation group is reused, keyed by the path alone.
            var filepath = fOperationGroupService.FindFetchResult(oResourceId.Path);

            if (!string.IsNullOrEmpty(filepath))
            {
                return _CreateTotalResourceLocation(oResourceId.Path, filepath);
            }

            // Returns the resource id the action produced, or empty when the user cancelled or the
            // action failed.
            var resourceId = _OpenResource(getLatest, getDependents, openFor, oResourceId.Path);

            if (string.IsNullOrEmpty(resourceId) )
            {
                return null;
            }

            filepath = GetCachedFilePath(resourceId, _ToOpenMode(openFor) == OpenMode.Write);

            // The path must exist on disk as well as be known to the cache; either failing gives
            // null.
            if (string.IsNullOrEmpty(filepath) || !File.Exists(filepath))
            {
                return null;
            }

            // Recorded only after the file is confirmed, so a failed open is retried on the next
            // request.
            fOperationGroupService.RecordFetchResult(oResourceId.Path, filepath);

            return _CreateTotalResourceLocation(resourceId, filepath);
        }

        private string _OpenResource(bool getLatest, bool getDependents, long openFor, string resourceId)
        {
            // 1 and -1 check the resource out; every other value, 0 included, fetches a read-only
            // copy.
            switch (openFor)
            {
                case 1:
                case -1:
                    return DoCheckOut(resourceId, getDependents);
                default:
                    return DoFetch(resourceId, getLatest, getDependents);
            }
        }

        #endregion

        #region ICustomAction Members

        public string DoAction(string args)
        {
            try
            {
                // Any parse error or failed member access is caught below, so the host gets an
                // empty string instead of an exception.
                dynamic nativeArgs = JsonConvert.DeserializeObject(args);

                return _DoAction(nativeArgs);
            }
            catch (Exception ex)
            {
                fLogger.Error(ex);
            }

            return string.Empty;
        }

        public string _DoAction(dynamic args)
        {
            // The task name must match a ConnectorTasks value exactly; any other name does nothing
            // and returns empty.
            string task = args.task;

            switch (task)
            {
                case ConnectorTasks.QueryLockStatus:
                    return _QueryLockStatusByFilePath((string)args.filepath);
                case ConnectorTasks.StartOperationGroup:
                    _StartOperationGroupService();
                    break;
                case ConnectorTasks.EndOperationGroup:
                    _StopOperationGroupService();
                    break;
            }

            return string.Empty;
        }

        private void _StartOperationGroupService()
        {
            // Starts the grouping under which latest ids and fetched file paths are remembered.
            fOperationGroupService.Start();
        }

        private void _StopOperationGroupService()
        {
            // Reset ends the group.
            fOperationGroupService.Reset();
        }
        #endregion

        public string _QueryLockStatusByFilePath(string filepath)
        {
            // Folds the detailed status into three codes: self or large-file lock gives -1,
            // another user's lock gives 1, anything else 0, sent back as e.g. {"lockStatus":1}.
            var lockStatus = fConnectorService.QueryLockStatusFromFilePath(filepath);
            var basicLockStatus = 0;

            switch (lockStatus)
            {
                case XLockStatus.IsLockedBySelf:
                case XLockStatus.IsLockedByLargeFile:
                    basicLockStatus = -1;
                    break;
                case XLockStatus.IsLockedByOthers:
                    basicLockStatus = 1;
                    break;
            }

            return JsonConvert.SerializeObject(new
            {
                lockStatus = basicLockStatus
            });
        }

        #region IAdapter Members

        public void SetAdapterInstanceId(int adapterInstanceId)
        {
            // Stored before the event is published, so a subscriber that calls
            // GetAdapterInstanceId sees the new id.
            fAdapterInstanceId = adapterInstanceId;

            fPubSub.Publish(new AdapterInstanceIdAcquiredEvent(adapterInstanceId));
        }

        public int GetAdapterInstanceId()
        {
            return fAdapterInstanceId;
        }

        public void SetCoreInstance(dynamic core)
        {
            // Must be set before any method that builds a locator or list for the host.
            fCoreInstance = core;
        }

        public bool Activate()
        {
            var evt = new AdapterActivationRequestedEvent();

            // Completed stays false unless a subscriber sets it, so with no subscribers activation
            // reports failure.
            _RaiseEvent(evt);

            return evt.Completed;
        }

        public bool Deactivate()
        {
            var evt = new AdapterDeactivationRequestedEvent();

            _RaiseEvent(evt);

            return evt.Completed;
        }

        public void ShutDown()
        {
            // After this, login events no longer update fLoginStatus, and calls that build host
            // results fail because fCoreInstance is null.
            fPubSub.UnsubscribeAll();

            fCoreInstance = null;
        }

        public bool ConfigureAdapter(string configLocation)
        {
            return true;
        }

        #endregion

        #region IConnectorWithLocking members

        public string DoCheckOut(string resourceId, bool getLatest)
        {
            if (!_EnsureLoggedIn())
            {
                return string.Empty;
            }

            var rid = new ResourceId(resourceId);

            // A copy already in the edit cache counts as checked out: the id is returned as given
            // and no dialog is raised.
            var cachedFilePath = fConnectorService.QueryFilePathFromEditCache(_ToCacheId(rid));

            if (!string.IsNullOrEmpty(cachedFilePath))
            {
                return resourceId;
            }

            // Subscribers perform the check-out and put the resulting id in evt.Result.
            var evt = new ResourceActionRequestedEvent(rid.Path, ResourceAction.CheckOut)
            {
                DialogTitle = fL10NService[NlsKey.CheckoutDialogTitle]
            };

            return _DoAction(evt, rid);
        }

        public string DoCheckIn(string resourceId, bool keepLock)
        {
            if (!_EnsureLoggedIn())
            {
                return string.Empty;
            }

            var rid = new ResourceId(resourceId);

            // Publishes the check-in with its localized dialog title; the returned id carries the
            // same part ApplyFragment restores on the input.
            var evt = new ResourceActionRequestedEvent(rid.Path, ResourceAction.CheckIn)
            {
                DialogTitle = fL10NService[NlsKey.CheckinDialogTitle]
            };

            return _DoAction(evt, rid);
        }

        public string RevertCheckOut(string resourceId)
        {
            if (!_EnsureLoggedIn())
            {
                return string.Empty;
            }

            var rid = new ResourceId(resourceId);

            // Publishes the undo-check-out with its localized dialog title and returns the
            // resulting id in the same way.
            var evt = new ResourceActionRequestedEvent(rid.Path, ResourceAction.UndoCheckOut)
            {
                DialogTitle = fL10NService[NlsKey.RevertDialogTitle]
            };

            return _DoAction(evt, rid);
        }

        public string DoFetch(string resourceId, bool getLatest, bool getDependents)
        {
            if (!_EnsureLoggedIn())
            {
                return string.Empty;
            }

            var rid = new ResourceId(resourceId);

            // The ReadOnly action fetches a copy for viewing; the caller's getLatest and
            // getDependents flags do not reach the event.
            var evt = new ResourceActionRequestedEvent(rid.Path, ResourceAction.ReadOnly)
            {
                DialogTitle = fL10NService[NlsKey.FetchDialogTitle]
            };

            return _DoAction(evt, rid);
        }

        public string GetLockingAccount(string resourceId)
        {
            if (!_EnsureLoggedIn())
            {
                return string.Empty;
            }

            var rid = new ResourceId(resourceId);
            
            // Asks the server directly; the part ApplyFragment would restore plays no role.
            var oLocator = new SpLocator(rid.Path);

            return fConnectorService.QueryLockingAccount(oLocator);
        }

        /// <summary>
        /// Needs no login and looks only at the local edit cache: -1 when an edit copy exists, else
        /// 0; unlike _QueryLockStatusByFilePath it never reports 1.
        /// </summary>
        public int GetLockStatus(string resourceId)
        {
            var rid = new ResourceId(resourceId);

            var cachedFilePath = fConnectorService.QueryCachedFilePath(_ToCacheId(rid), OpenMode.Write);

            var existInCache = !string.IsNullOrEmpty(cachedFilePath);

            XLockStatus result = existInCache ? XLockStatus.IsLockedBySelf : XLockStatus.IsNotLocked;

            if (result != XLockStatus.IsLockedBySelf)
            {
                return 0;
            }

            return -1;
        }
        #endregion

        #region Additonal handlers

        private string _DoAction(ResourceActionRequestedEvent evt, ResourceId oResourceId)
        {
            // Subscribers run the action and put the resulting id in evt.Result; ApplyFragment
            // then restores the part the input id carried.
            fPubSub.Publish(evt);

            return oResourceId.ApplyFragment(evt.Result);
        }

        #endregion

        public dynamic GetResourceRoles(string resourceId)
        {
            // The only role given is the file type derived from the id.
            var resourceRoles = new List<string>
            {
                resourceId.ToFileType()
            };

            return _ConvertStringsToResourceRoles(resourceRoles);
        }

        #region ILogin Members

        /// <summary>
        /// Asks for a login to the configured site with the editor's credentials; the session
        /// controller signs in with them. The status is read back from the login events, so a
        /// login still on its way reports "not logged in" until it completes.
        /// </summary>
        public int Login(string userName, string password)
        {
            if (!_HasSiteLocation)
            {
                return LoginStatus.Failed;
            }

            var evt = new LoginRequestedEvent
            {
                SiteLocation = SiteLocation,
                UserInfo = new CredentialInfo(userName, password)
            };

            // The boolean reports only that the request was not Failed; the status is then read
            // from fLoginStatus, which the login events maintain.
            return _RaiseAndHandleLoginRequest(evt) ? GetLoginStatus() : LoginStatus.Failed;
        }

        public int GetLoginStatus()
        {
            return fLoginStatus;
        }

        #endregion

        #region IRepositoryReading and IMetadataAccess Members

        /// <summary>
        /// 1 when the server knows the resource, 0 when it does not, -1 when no login is possible.
        /// </summary>
        public long CanRetrieveResource(string resouceId)
        {
            if (!_EnsureLoggedIn())
            {
                return -1;
            }

            return string.IsNullOrEmpty(fConnectorService.QueryResourceId(new SpLocator(new ResourceId(resouceId).Path))) ? 0 : 1;
        }

        /// <summary>
        /// 1 when a cached copy (edit or view) of the resource is on disk, else 0.
        /// </summary>
        public long DoesResourceExistOffline(string resourceId)
        {
            // Needs no login; the edit cache is checked first and the view cache second.
            var cacheId = _ToCacheId(new ResourceId(resourceId));

            return string.IsNullOrEmpty(fConnectorService.QueryCachedFilePath(cacheId, OpenMode.Write))
                && string.IsNullOrEmpty(fConnectorService.QueryCachedFilePath(cacheId, OpenMode.Read)) ? 0 : 1;
        }

        public long GetValidityStatus(string resourceId)
        {
            // Validity reuses the retrieval check, so its codes are the same 1, 0 and -1.
            return CanRetrieveResource(resourceId);
        }

        public string GetResourceName(string resourceId)
        {
            // Trailing slashes are trimmed first: "/a/b/" gives "b", and a path with no slash is
            // returned whole because LastIndexOf gives -1.
            var path = new ResourceId(resourceId).Path.TrimEnd('/');

            return path.Substring(path.LastIndexOf('/') + 1);
        }

        public string GetResourceMimeType(string resourceId)
        {
            return string.Empty;
        }

        public string GetLastChangeTime(string resourceId)
        {
            return string.Empty;
        }

        public dynamic GetGenericInfo(string resourceId)
        {
            return null;
        }

        public dynamic GetData(long task, dynamic args)
        {
            return null;
        }

        #endregion

        #region Resource exchange, addressing forms and versions

        /// <summary>
        /// Imports a local file the way the chooser's import does and returns the new resource id,
        /// or an empty string when nothing was imported.
        /// </summary>
        public string DoImport(string filepath, dynamic mimeTypes, dynamic roles, string resourceId, string hint)
        {
            if (!_EnsureLoggedIn())
            {
                return string.Empty;
            }

            // The Create title is reused so this import shows the same dialog as a chooser import.
            var evt = new DocumentImportRequestedEvent
            {
                DialogTitle = fChooserTitles[ShowChooserTasks.Create],
                LocalFilePath = filepath
            };

            fPubSub.Publish(evt);

            // A null NewNodeUrl becomes empty; an empty one is returned as it is.
            return _ConvertRelativeUrlToResourceId(evt.NewNodeUrl) ?? string.Empty;
        }

        /// <summary>Nothing to push: documents go to the server when they are checked in.</summary>
        public void SynchronizeRepository()
        {
        }

        public dynamic NewResource(dynamic resource, string suggestedId, string contextDocumentId)
        {
            return null;
        }

        public dynamic GetAcceptingAddressingForms()
        {
            // An empty host list rather than null, so the host can iterate the result without a
            // null check.
            return _ConvertStringsToResourceRoles(new string[0]);
        }

        public dynamic GetExportingAddressingForms()
        {
            return _ConvertStringsToResourceRoles(new string[0]);
        }

        public string TranslateAddressingForm(string resourceId, int crclIdentifier)
        {
            return string.Empty;
        }

        public dynamic TranslateResource(string resourceId, int crclIdentifier)
        {
            return null;
        }

        /// <summary>The repository keeps no symbolic versions: a resource is always its latest.</summary>
        public dynamic ConvertLocator(string resourceId, bool isSymbolic, string versionName)
        {
            // The version arguments are not read; the locator always names the id as given.
            return _CreateResourceLocator(resourceId);
        }

        public dynamic GetAllSymbolicNames()
        {
            return _ConvertStringsToResourceRoles(new string[0]);
        }

        public dynamic GetAvailableVersions(string resourceId)
        {
            return _ConvertStringsToResourceRoles(new string[0]);
        }

        public bool IsLatest(string resourceId)
        {
            return true;
        }

        public dynamic GetRepositoryAddressType(string resourceId, string documentResourceId)
        {
            return 0;
        }

        public dynamic GetResourceRepositoryAddressType(string resourceId)
        {
            return GetRepositoryAddressType(resourceId, resourceId);
        }

        #endregion

        public void Logout()
        {
            // The configured site is applied before the event, so the logout handler's
            // save-and-close runs with the converter already on the new site.
            _InitializeLocation();

            fPubSub.Publish(new LogoutRequestedEvent());
        }

        /// <summary>
        /// Action codes carried by ResourceActionRequestedEvent; the subscribers choose what to do
        /// by these values.
        /// </summary>
        private static class ResourceAction
        {
            public const int CheckIn = 1001;
            public const int UndoCheckOut = 1002;
            public const int ShowMetadataForChecksoutResource = 1042;
            public const int CheckOut = 1060;
            public const int ReadOnly = 1061;
        }

        /// <summary>
        /// LOGIN_STATUS codes of the editor's connector interface.
        /// </summary>
        private static class LoginStatus
        {
            public const int Failed = -1;
            public const int NotLoggedIn = 0;
            public const int LoggedIn = 1;
        }

        /// <summary>
        /// Values of the "task" field in the JSON that DoAction receives; the switch in _DoAction
        /// compares them exactly and case-sensitively.
        /// </summary>
        private static class ConnectorTasks
        {
            public const string QueryLockStatus = "--get-lock-status-by-path";
            public const string StartOperationGroup = "--start-operation-group";
            public const string EndOperationGroup = "--end-operation-group";
        }
    }
}
