/*
 * Fetches, checks out or validates SharePoint files for a requesting message, then reports the
 * outcome over PubSub. Each Start method records the message and session, runs the server work off
 * the UI thread, and sends the continuation to _DoneAction or _DoneValidation on the main thread.
 * During the work, results collect in concurrent bags: ids, path pairs, access records, downloaded
 * content and errors. _DoneAction publishes these as ContentFetched, ObjectsFetched,
 * ContentAccessed and FetchDone, then clears the bags. Drag messages make the session sticky
 * across these resets until EndDrag clears it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Depot = DalveRo.SPO.Query.Depot;
using Cache = DalveRo.SPO.Query.Cache;
using Scheme = DalveRo.SPO.Query.Scheme;
using Messages = DalveRo.SPO.Query.Messages;
using DalveRo.Kit;
using DalveRo.Kit.Cms;
using DalveRo.Kit.Async;
using DalveRo.Kit.Events;
using DalveRo.Kit.Models;
using DalveRo.Kit.Wpf.Extensions;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.App.Fetch;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Connector;
using DalveRo.SPO.Domain.Dnd;
using DalveRo.SPO.Domain.Fetch;
using DalveRo.SPO.Domain.Messages;
using DalveRo.SPO.Domain.Checkout;
using DalveRo.SPO.SharePoint;
using Microsoft.SharePoint.Client;
using static DalveRo.SPO.SharePoint.SP;

namespace DalveRo.SPO.Query.Providers
{
    internal sealed class ContentProvider : ProviderBase, IFetch
    {
        /// <summary>
        /// Resolved at runtime from the "Fetch" set; each member used below is a format string for
        /// a progress or error message.
        /// </summary>
        private dynamic fNls;
        private Depot::IObjectDepot fDepot;
        private Cache::IDocCache fCache;
        private Scheme::ISchemeDepot fScheme;
        /// <summary>
        /// The bags are swapped for new ones by _Reset rather than cleared, and are filled from
        /// background work, which is why they are concurrent collections.
        /// </summary>
        private ConcurrentBag<string> fChronicleIds = new ConcurrentBag<string>();
        /// <summary>
        /// Pairs of file id or server-relative url to a local file path; the same key may appear
        /// more than once.
        /// </summary>
        private ConcurrentBag<KeyValue> fPathMap = new ConcurrentBag<KeyValue>();
        private ConcurrentBag<ContentRecord> fRecordMap = new ConcurrentBag<ContentRecord>();
        private ConcurrentBag<CmsContent> fContentMap = new ConcurrentBag<CmsContent>();
        private ConcurrentBag<Exception> fErrors = new ConcurrentBag<Exception>();
        private IService fSharePoint;
        private Message fMessage;
        private ISession fSession;
        /// <summary>
        /// Set while a drag is in progress, so that _Reset(forced: false) keeps fSession between
        /// operations.
        /// </summary>
        private bool fStickySession;

        public ContentProvider (IProviderServices services, INls nls, Depot::IObjectDepot depot, Cache::IDocCache cache, Scheme::ISchemeDepot scheme, IService sp)
            : base(services)
        {
            fDepot = depot;
            fCache = cache;
            fScheme = scheme;
            fSharePoint = sp;
            fNls = nls.Create("Fetch");
            // Subscribing in the constructor lets drag and view-cache messages reach this instance
            // even when no fetch is running.
            _Subscribe();
        }

        /// <summary>
        /// A forced reset always drops the session; an unforced one keeps it only while a drag has
        /// made it sticky.
        /// </summary>
        private void _Reset (bool forced = true)
        {
            fMessage = null;

            if (forced || !fStickySession)
            {
                fSession = null;
            }
            
            // New bags rather than cleared ones, so that arrays already taken from the old bags
            // stay as they were.
            fChronicleIds = new ConcurrentBag<string>();
            fPathMap = new ConcurrentBag<KeyValue>();
            fRecordMap = new ConcurrentBag<ContentRecord>();
            fContentMap = new ConcurrentBag<CmsContent>();
            fErrors = new ConcurrentBag<Exception>();
        }
        
        public void StartFetch (Message src, IEnumerable<FetchFilePackage> pkgs, ISession session)
        {
            _Initialize(src, session);

            // Each package runs with the session passed into the delegate, and the continuation
            // reports the whole batch once, as a non-editing fetch.
            pkgs.Execute(session, (pkg, sess) => _Fetch((FetchFilePackage)pkg, sess)).ContinueOnMainThread(
                t => _DoneAction(t, editing:false));
        }

        public void StartFetch (Message src, string url, ISession session)
        {
            _Initialize(src, session);

            string fileUrl = Uri.UnescapeDataString(new Uri(url).AbsolutePath);
            // Returns null when the scheme depot finds no web for the url, which leads to the else
            // branch below.
            var newSession = _CreateSession(url, session);

            // When no web url is found for the file, nothing starts and an empty done message is
            // published.
            if (newSession != null)
            {
                ParallelHelper.StartLongTask(delegate
                {
                    _FetchFileByUrl(fileUrl, newSession);
                }).ContinueOnMainThread(
                t => _DoneAction(t, editing: false));
            }
            else
            {
                PubSub.Publish(new FetchDone(src, (IEnumerable<string>)null));
            }
        }
        
        /// <summary>
        /// Does not call _Initialize, so any earlier bags are kept, and an existing session wins
        /// over the one passed in.
        /// </summary>
        public void StartFetchById (Message src, string chronicleId, ISession session)
        {
            fMessage = src;
            fSession = fSession ?? session;

            // The object depot is checked first, then the document cache.
            var obj = fDepot.Find(chronicleId) ?? fCache.FindObject(chronicleId);

            if (fSession == null || obj == null)
            {
                PubSub.Publish(new FetchDone(src, (IEnumerable<string>)null));
                return;
            }

            // When Create returns null, no task starts and no done message is sent.
            var newSession = fSession.Create(obj);

            if (newSession != null)
            {
                ParallelHelper.StartLongTask(delegate
                {
                    _FetchFileByUrl(obj.ServerRelativeUrl, newSession);
                }).ContinueOnMainThread(
                t => _DoneAction(t, editing: false));
            }
        }
                
        /// <summary>
        /// Like StartFetchById, this keeps existing state and an existing session; the batch is
        /// reported as editing, so ContentFetched and FetchDone carry IsEditing true.
        /// </summary>
        public void StartCheckout (Message src, IEnumerable<CheckoutPackage> pkgs, ISession session)
        {
            fMessage  = src;
            fSession = fSession ?? session;

            pkgs.Execute(session, (pkg, sess) => _Checkout((CheckoutPackage)pkg, sess)).ContinueOnMainThread(
                t => _DoneAction(t, editing: true));
        }
        
        public void StartCheckout (Message src, string url, ISession session)
        {
            _Initialize(src, session);

            string fileUrl = Uri.UnescapeDataString(new Uri(url).AbsolutePath);
            var newSession = _CreateSession(url, session);

            if (newSession != null)
            {
                ParallelHelper.StartLongTask(delegate
                {
                    _CheckoutFileByUrl(fileUrl, newSession);
                }).ContinueOnMainThread(
                t => _DoneAction(t, editing: true));
            }
            else
            {
                PubSub.Publish(new FetchDone(src, (IEnumerable<string>)null));
            }
        }

        /// <summary>
        /// Takes no session: it needs fSession set by an earlier call or by a StartDrag message,
        /// otherwise an empty FetchDone is sent.
        /// </summary>
        public void StartCheckout (Message src, string chronicleId)
        {
            fMessage = src;
            var obj = fDepot.Find(chronicleId);

            if (fSession == null || obj == null)
            {
                PubSub.Publish(new FetchDone(src, (IEnumerable<string>)null));
                return;
            }

            var newSession = fSession.Create(obj);

            if (newSession != null)
            {
                ParallelHelper.StartLongTask(delegate
                {
                    _CheckoutFileByUrl(obj.ServerRelativeUrl, newSession);
                }).ContinueOnMainThread(
                t => _DoneAction(t, editing: true));
            }
        }

        public void StartValidate (Message src, string url, ISession session)
        {
            _Initialize(src, session);

            string fileUrl = Uri.UnescapeDataString(new Uri(url).AbsolutePath);
            var newSession = _CreateSession(url, session);

            if (newSession != null)
            {
                // Both lambdas capture this variable, so the continuation reads the value that the
                // background work assigned, not the null it starts with.
                string chronicleId = null;

                ParallelHelper.StartLongTask(delegate
                {
                    _ValidateFileByUrl(fileUrl, newSession, out chronicleId);
                }).ContinueOnMainThread(
                t => _DoneValidation(t, chronicleId));
            }
            else
            {
                // Validation reports with FetchStatusDone and a null id, not FetchDone.
                PubSub.Publish(new FetchStatusDone(src, null));
            }
        }

        //Sync version
        private void _FetchAllSync (IEnumerable<FetchFilePackage> pkgs, ISession session)
        {
            // Runs in sequence; each package gets its own session made from its object.
            foreach (var pkg in pkgs)
            {
                _Fetch(pkg, session.Create(pkg.Object));
            }
        }

        /// <summary>
        /// Packages already open for editing only have their local path recorded; the server is not
        /// contacted.
        /// </summary>
        private void _Fetch (FetchFilePackage pkg, ISession session)
        {
            if (pkg.IsEditing)
            {
                _Notify(string.Format(fNls.MyFile, pkg.Name));
                _CachePath(pkg);

                return;
            }

            try
            {
                using (var spCtx = fSharePoint.CreateContext(session))
                {
                    var file = _CreateSPFile(pkg, spCtx);

                    // A viewing package whose cached copy still matches the server skips the
                    // download.
                    if (!_UseViewCache(pkg, spCtx, file))
                    {
                        _FetchContent(pkg, spCtx, file);
                    }
                }
            }
            catch (Exception ex)
            {
                // After a failure, a missing file is reported as not found in place of the raw
                // exception; any other cause reports the exception.
                if (!_CheckFileExists(pkg, session))
                {
                    _Notify(ex);
                }
            }
        }

        private bool _UseViewCache (FetchFilePackage pkg, ClientContext spCtx, File file)
        {
            // Only viewing packages can reuse the cache.
            if (!pkg.IsViewing)
            {
                return false;
            }

            if (_IsViewCacheUpToDate(pkg, spCtx, file))
            {
                fChronicleIds.Add(pkg.ChronicleId);
                _CachePath(pkg);

                return true;
            }

            return false;
        }

        private bool _IsViewCacheUpToDate (FetchFilePackage pkg, ClientContext spCtx, File file)
        {
            _Notify(string.Format(fNls.InspectViewCache));

            // The ids and list item fields are loaded in one round trip before they are compared.
            spCtx.Load(file, FileIdAtts);
            spCtx.ExecuteQuery();

            var fileName = (string)file.ListItemAllFields["FileLeafRef"];
            // owshiddenversion is the item's internal version counter; any edit on the server
            // changes it, so a match means the cached bytes are current.
            var vstamp = (int)file.ListItemAllFields["owshiddenversion"];
            var user = (file.ListItemAllFields["CheckoutUser"] as FieldUserValue)?.LookupValue;

            // All three must match: file name, version stamp, and checkout user (null on both
            // sides when nobody has the file checked out).
            return fileName == pkg.Name && vstamp == pkg.VStamp && user == pkg.Object["CheckoutUser"];
        }

        private void _FetchContent (FetchFilePackage pkg, ClientContext spCtx, File file)
        {
            _Notify(string.Format(fNls.FetchData, pkg.Name)); 

            file.LoadAndExecute(spCtx);

            var list = file.ListItemAllFields.ParentList;
            // The CMS data is built from the item's parent list and the file, limited to
            // FSObjFieldNames.
            var data = Factory.Create(list, file, FSObjFieldNames);

            _Download(pkg.Name, spCtx, file, data);
        }

        /// <summary>
        /// Returns true only when the file is gone, having already reported it; false tells the
        /// caller to report its own exception.
        /// </summary>
        private bool _CheckFileExists (FetchFilePackage pkg, ISession session)
        {
            using (var spCtx = fSharePoint.CreateContext(session))
            {
                var file = _CreateSPFile(pkg, spCtx);
                spCtx.Load(file, f => f.Exists);
                spCtx.ExecuteQuery();

                if (!file.Exists)
                {
                    var msg = fNls.FileNotFound;
                    _Notify(new Exception(string.Format(msg, pkg.ServerRelativeUrl)));
                    return true;
                }
            }

            return false;
        }

        private void _FetchFileByUrl (string fileRelUrl, ISession session)
        {
            try
            {
                using (var spCtx = fSharePoint.CreateContext(session))
                {
                    var file = _LoadSPFile(fileRelUrl, spCtx);
                    
                    if (!file.Exists)
                    {
                        _CachePath(string.Empty, fileRelUrl, string.Empty);
                        return;
                    }

                    var data = _CreateData(file);
                    // A cached copy of the latest version is used in place of a download; its id
                    // then goes into fChronicleIds just as a download's would.
                    var path = fCache.LatestFilePath(data.Id);

                    if (path.HasValue())
                    {
                        _CachePath(data.UniqueId, fileRelUrl, path);
                        fChronicleIds.Add(data.UniqueId);
                    }
                    else
                    {
                        _Download(fileRelUrl, spCtx, file, data);
                    }
                }
            }
            catch (Exception ex)
            {
                _Notify(ex);
            }
        }
        
        //Sync version
        private void _CheckoutAllSync (IEnumerable<CheckoutPackage> pkgs, ISession session)
        {
            foreach (var pkg in pkgs)
            {
                _Checkout(pkg, session.Create(pkg.Object));
            }
        }

        /// <summary>
        /// A package already in editing only contributes its id to the result; no checkout is
        /// attempted.
        /// </summary>
        private void _Checkout (CheckoutPackage pkg, ISession session)
        {
            if (pkg.IsEditing)
            {
                fChronicleIds.Add(pkg.ChronicleId);
                return;
            }

            try
            {
                using (var spCtx = fSharePoint.CreateContext(session))
                {
                    var file = _CreateSPFile(pkg, spCtx);
                    var user = session.User;

                    try
                    {
                        var data = _Checkout(spCtx, file);
                        _Download(pkg.Name, spCtx, file, data);
                    }
                    catch (Exception ex)
                    {
                        // A new File object is taken for the same package, so the reload below
                        // does not use the one from the failed checkout.
                        file = _CreateSPFile(pkg, spCtx);

                        // The original exception is reported only when the lock state gives no
                        // better outcome.
                        if (!_HandleFailedCheckout(pkg, spCtx, file, user))
                        {
                            _Notify(ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _Notify(ex);
            }
        }
        
        private ICmsData _Checkout (ClientContext spCtx, File file)
        {
            // CheckOut is queued and sent in the same ExecuteQuery as the load, so the returned
            // data shows the new checkout.
            file.CheckOut();
            file.LoadAndExecute(spCtx);

            return _CreateData(file);
        }

        /// <summary>
        /// Returns true when the failure has been handled, either by downloading or by reporting a
        /// clearer error.
        /// </summary>
        private bool _HandleFailedCheckout (CheckoutPackage pkg, ClientContext spCtx, File file, CmsUser user)
        {
            file.LoadAndExecute(spCtx);

            if (!file.Exists)
            {
                var msg = fNls.FileNotFound;
                _Notify(new Exception(string.Format(msg, pkg.ServerRelativeUrl)));

                return true;
            }

            var data = _CreateData(file);
            var @lock = data.GetLock(user);

            switch (@lock)
            {
                // Already checked out, or checked out by this user: the checkout is not needed and
                // the content is downloaded anyway.
                case CmsLock.Checked:
                case CmsLock.LockedBySelf:
                    _Download(pkg.Name, spCtx, file, data);
                    return true;
                
                // The error names the user holding the checkout, taken from the item's
                // CheckoutUser field.
                case CmsLock.LockedByOther:
                    var fmt = fNls.LockedByOther;
                    _Notify(new Exception(string.Format(fmt, pkg.ServerRelativeUrl, data["CheckoutUser"])));

                    return true;
            }

            return false;
        }

        private void _CheckoutFileByUrl (string fileRelUrl, ISession session)
        { 
            try
            {
                using (var spCtx = fSharePoint.CreateContext(session))
                {
                    var file = _LoadSPFile(fileRelUrl, spCtx);

                    if (!file.Exists)
                    {
                        _Notify(string.Format(fNls.FileNotFound, fileRelUrl));
                        return;
                    }

                    var data = _CreateData(file);

                    // A checkout is requested only when the lock state is not Checked; afterwards
                    // the file is loaded again so the data shows the new lock.
                    if (data.GetLock(session.User) != CmsLock.Checked)
                    {
                        file.CheckOut();
                        spCtx.ExecuteQuery();

                        var newFile = _LoadSPFile(fileRelUrl, spCtx);
                        data = _CreateData(newFile);
                    }

                    // The download still uses the first File object; only the metadata comes from
                    // the reload.
                    _Download(fileRelUrl, spCtx, file, data);
                }
            }
            catch (Exception ex)
            {
                _Notify(ex);
            }
        }
        
        private void _ValidateFileByUrl (string fileRelUrl, ISession session, out string chronicleId)
        {
            try
            {
                using (var spCtx = fSharePoint.CreateContext(session))
                {
                    var file = _LoadSPFile(fileRelUrl, spCtx);
                    
                    // A missing file yields a null id, which FetchStatusDone carries as the
                    // result.
                    chronicleId = file.Exists ? file.UniqueId.ToString() : null;
                }
            }
            catch (Exception ex)
            {
                _Notify(ex);
                chronicleId = null;
            }
        }
        
        /// <summary>
        /// Order matters: errors from the task go into fErrors before FetchDone is built, and
        /// _NotifyFetchDone resets state, so it must run last.
        /// </summary>
        private void _DoneAction (Task t, bool editing)
        {
            _CheckError(t);
            _UpdateCache(editing);
            _UpdateObjects();
            
            _NotifyFetchDone(editing);
        }

        private void _CheckError (Task t)
        {
            // Returns the task's exception, if any, so failures that escaped the per-file handlers
            // are still reported.
            var ex = _CheckTaskError(t);

            if (ex != null)
            {
                _Notify(ex);
            }
        }

        private void _UpdateCache (bool editing)
        {
            _Notify(string.Format(fNls.UpdateCache));

            // Needs fSession to be set; the content items are taken as a snapshot of the bag.
            PubSub.Publish(new ContentFetched(fMessage)
            {
                IsEditing = editing,
                SiteUrl = fSession.SiteUrl,
                AuthType = fSession.AuthType,
                LoginName = fSession.UserName,
                Items = fContentMap.ToArray()
            });
        }

        private void _UpdateObjects ()
        {
            _Notify(string.Format(fNls.UpdateObjects));

            var objs = fContentMap.Select(vd => vd.Data).ToArray();

            // ObjectsFetched is sent only when at least one file was downloaded.
            if (!objs.IsEmpty())
            {
                PubSub.Publish(new ObjectsFetched(fMessage, objs, fSession.User));
            }
        }

        private void _NotifyFetchDone (bool editing)
        {
            // Records and the done message are built before the reset, which swaps the bags for
            // empty ones.
            var records = fRecordMap.ToArray();
            var message = _CreateFetchFilesDone(editing);

            // Unforced, so a drag's sticky session stays for the next operation.
            _Reset(forced: false);
            PubSub.Publish(new ContentAccessed(fMessage, records))
                  .Publish(message);
        }

        private FetchDone _CreateFetchFilesDone (bool editing)
        {
            var msg = new FetchDone(fMessage, fChronicleIds.ToArray())
            {
                IsEditing = editing,
                Errors = fErrors.ToArray()
            };

            // Copied into the message's map by key; when a key appears twice, the later copy
            // overwrites the earlier one, and bag order is not defined.
            fPathMap.ForEach(kv => msg.PathMap[kv.Key] = kv.Value);

            return msg;
        }

        private void _DoneValidation (Task t, string chronicleId)
        {
            _CheckError(t);
            _NotifyValidationDone(chronicleId);
        }
        
        private void _NotifyValidationDone (string chronicleId)
        {
            var message = new FetchStatusDone(fMessage, chronicleId);
            
            PubSub.Publish(message);
        }

        private void _Subscribe ()
        {
            PubSub.Subscribe<Messages::ViewContentUpdated>(_Handle).Subscribe<StartDrag>(_Handle).Subscribe<EndDrag>(_Handle);
        }
    
        /// <summary>
        /// Paths reported by the view cache are added to the map that the next FetchDone carries.
        /// </summary>
        private void _Handle (Messages::ViewContentUpdated e)
        {
            foreach (var kv in e.IdPathMap)
            {
                fPathMap.Add(kv);
            }
        }

        private void _Handle (StartDrag e)
        {
            // Uses the drag's own session when it has one, otherwise the session stored for the
            // dragged entry.
            fSession = e.Session ?? fDepot.FindSession(e.EntryId);
            fStickySession = true;
        }

        private void _Handle (EndDrag e)
        {
            // Ends the drag by clearing all state, including the sticky session.
            _Reset(forced: true);
        }

        private ISession _CreateSession (string url, ISession session)
        { 
            // Maps the url to the relative url of the web that holds it within the session's site.
            var webUrl = fScheme.FindRelativeWebUrl(url, session.Site);

            return webUrl.HasValue() ? session.CreateForFile(webUrl) : null;
        }
        
        private static File _CreateSPFile (FetchFilePackage pkg, ClientContext spCtx)
        {
            // Both overloads take the package's id and server-relative url and hand them to the
            // base class.
            return ProviderBase._CreateSPFile(pkg.ChronicleId, pkg.ServerRelativeUrl, spCtx);
        }

        private static File _CreateSPFile (CheckoutPackage pkg, ClientContext spCtx)
        {
            return ProviderBase._CreateSPFile(pkg.ChronicleId, pkg.ServerRelativeUrl, spCtx);
        }

        private ICmsData _CreateData (File file)
        {
            var list = file.ListItemAllFields.ParentList;
            
            return Factory.Create(list, file, FSObjFieldNames);
        }
        
        private void _Notify (string msg, TextType type = TextType.Info)
        {
            // Runs on the main thread and waits for it to finish, so messages appear in order even
            // when posted from background work.
            WpfExtensions.InvokeOnMain(delegate
            {
                PubSub?.Publish(new MessagePosted(fMessage, msg, type));
                Logger?.Info(msg);
            }, async: false);
        }

        private void _Notify (Exception ex)
        {
            // Recorded in fErrors so the next FetchDone carries it, then passed to the base error
            // handler and posted as an error message.
            fErrors.Add(ex);
            _Error(ex);

            _Notify(ex.Message, TextType.Error);
        }

        private void _Log (Exception ex)
        {
            WpfExtensions.InvokeOnMain(delegate
            {
                Logger?.Error(ex);
            }, async: false);
        }

        private void _Initialize (Message src, ISession session)
        {
            // Each new url-based or batch fetch starts with empty state and the caller's session,
            // even during a drag.
            _Reset(forced: true);
            
            fMessage = src;
            fSession = session;
        }

        private void _CachePath (FetchFilePackage pkg)
        {
            _CachePath(pkg.ChronicleId, pkg.ServerRelativeUrl, pkg.FilePath);
        }

        private void _CachePath (string uniqueId, string serverRelativeUrl, string filepath)
        {
            // Without an id nothing is recorded, neither the path pairs nor the access record.
            if (!uniqueId.HasValue()) return;

            // The same local path is stored under both the id and the server-relative url, so
            // either key finds it.
            fPathMap.Add(new KeyValue(uniqueId, filepath));
            fPathMap.Add(new KeyValue(serverRelativeUrl, filepath));

            fRecordMap.Add(new ContentRecord()
            {
                UniqueId = uniqueId,
                Url = fSession.Site.ToUrl(serverRelativeUrl),
                FilePath = filepath
            });
        }
        
        private File _LoadSPFile (string fileRelUrl, ClientContext spCtx)
        {
            _Notify(string.Format(fNls.FetchData, fileRelUrl));

            var file = spCtx.Web.GetFileByServerRelativeUrl(fileRelUrl);

            // Exists can be read afterwards because the file has been loaded; a missing file shows
            // as Exists false, which callers check.
            file.LoadAndExecute(spCtx);

            return file;
        }

        private void _Download (string what, ClientContext spCtx, File file, ICmsData data)
        {
            _Notify(string.Format(fNls.FetchContent, what));

            var bytes = file.Download(spCtx);

            // Content is stored only when bytes were returned, but the id is always added, so
            // FetchDone can list a file that has no content item.
            if (bytes != null)
            {
                fContentMap.Add(new CmsContent(data, bytes));
            }

            fChronicleIds.Add(data.UniqueId);
        }
    }
}
