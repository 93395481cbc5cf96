/*
 * Runs document, node, folder, fetch, import/export and recycle-bin operations against a remote
 * proxy (fSpProxy) and keeps a local cache (fCacheProvider) in step with the results. Each
 * asynchronous operation follows one path: build a response and a ScopedLogger, prepare packets on
 * the calling thread, do the blocking proxy work on a long-running task, then finish through
 * ContinueOnMainThread into _FinishTask. _FinishTask sets the ActionResult and invokes the
 * callback. Many callbacks are wrapped so that web URLs are recorded and cached content is added
 * or removed by action key around the caller's callback. Before some content operations the
 * request is primed from the cache. The injected read-only collaborators are the only shared
 * state; each operation's response is written from worker threads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DalveRo.Library.Extension;
using DalveRo.Library.Feature;
using DalveRo.Library.Log;
using DalveRo.Library.Model;
using DalveRo.Library.Transfer;
using DalveRo.Library.Work;
using DalveRo.Library.X;
using DalveRo.SP.Common.Message;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Common.Profile;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Data.Internal;
using DalveRo.SP.Data.Message;
using DalveRo.SP.Data.Packet;
using DalveRo.SP.Data.Model;

namespace DalveRo.SP.Data.Core
{
    #region - Service Interface -

    internal sealed partial class SpDataProvider : ISpDataProvider, ISpRemotingService
    {
        /// <summary>
        /// Supplies fetch profiles when node operations and container, folder and item fetches
        /// build their packets.
        /// </summary>
        readonly IFetchProfileManager fFetchProfileManager;
        /// <summary>
        /// Holds cached content keyed by CacheId or path, and also the web URLs recorded through
        /// AddWebUrl and AddWebUrls that FindWebUrl later resolves.
        /// </summary>
        readonly ISpCacheProvider fCacheProvider;
        /// <summary>
        /// Performs every remote call. Most calls run on worker tasks; QueryLockingAccount and
        /// QueryResourceId call it on the caller's thread.
        /// </summary>
        readonly ISpProxy fSpProxy;
        /// <summary>
        /// Used only by _StartImport; a null Build result fails the import before any task starts.
        /// </summary>
        readonly ITransferInfoBuilder fTransfer;
        /// <summary>
        /// Handed to each ScopedLogger made by _CreateScopedLogger.
        /// </summary>
        readonly IXLogger fLogger;

        #region - Property -

        /// <summary>
        /// Every cache id and cache path in this class passes through this conversion, so keys
        /// built from nodes, ids and locators are all formed the same way by the proxy.
        /// </summary>
        string _ToNixPath(string relativeUrl)
        {
            return fSpProxy.ToNixPath(relativeUrl);
        }

        /// <summary>
        /// The node must be an SpNode; any other IXNode implementation makes the cast throw
        /// InvalidCastException.
        /// </summary>
        ICacheId _ToCacheId(IXNode node)
        {
            return _ToCacheId(((SpNode)node).Id);
        }

        /// <summary>
        /// Ids are keyed by their Path.
        /// </summary>
        ICacheId _ToCacheId(IXId xid)
        {
            return new CacheId(_ToNixPath(xid.Path));
        }

        /// <summary>
        /// Locators are keyed by their AbsoluteUrl rather than a relative path.
        /// </summary>
        ICacheId _ToCacheId(ISpLocator locator)
        {
            return new CacheId(_ToNixPath(locator.AbsoluteUrl));
        }

        #endregion
    }

    #endregion

    #region - Document Operations -

    internal sealed partial class SpDataProvider : ISpDataProvider
    {
        /// <summary>
        /// Primes the request from the view and edit caches, runs CheckoutResource for each
        /// resource packet in parallel, and updates the cache from the response before the caller's
        /// callback.
        /// </summary>
        public void CheckoutContent(IExecuteResourceActionRequest request, Action<IExecuteResourceActionResponse> callback)
        {
            _PrepareRequest(request);
            var contentCallback = _CreateContentActionCallback(callback);
            _ExecuteDocumentOperation(request, contentCallback, "SpDataProvider.CheckoutContent", fSpProxy.CheckoutResource);
        }

        /// <summary>
        /// Looks up the cached edit copy's file path for each locator so the check-in has content
        /// to send. It does not call _PrepareRequest.
        /// </summary>
        public void Checkin(IExecuteResourceActionRequest request, Action<IExecuteResourceActionResponse> callback)
        {
            request.CollectCheckinInfo(_FindFilePathForEdit);
            var contentCallback = _CreateContentActionCallback(callback);
            _ExecuteDocumentOperation(request, contentCallback, "SpDataProvider.Checkin", fSpProxy.CheckinResource);
        }

        /// <summary>
        /// No cache priming is needed here, but the wrapped callback still lets _UpdateCache act on
        /// the response's action key.
        /// </summary>
        public void CancelCheckout(IExecuteResourceActionRequest request, Action<IExecuteResourceActionResponse> callback)
        {
            var contentCallback = _CreateContentActionCallback(callback);
            _ExecuteDocumentOperation(request, contentCallback, "SpDataProvider.CancelCheckout",
                                      fSpProxy.CancelCheckoutResource);
        }

        public void FetchContent(IExecuteResourceActionRequest request, Action<IExecuteResourceActionResponse> callback)
        {
            _PrepareRequest(request);
            var contentCallback = _CreateContentActionCallback(callback);
            _ExecuteDocumentOperation(request, contentCallback, "SpDataProvider.FetchContent", fSpProxy.FetchResource);
        }

        /// <summary>
        /// The caller's callback is passed unwrapped, so property fetches and edits leave the cache
        /// untouched.
        /// </summary>
        public void FetchProperties(IExecuteResourceActionRequest request, Action<IExecuteResourceActionResponse> callback)
        {
            _ExecuteDocumentOperation(request, callback, "SpDataProvider.FetchProperties", fSpProxy.FetchProperties);
        }

        public void EditProperties(IExecuteResourceActionRequest request, Action<IExecuteResourceActionResponse> callback)
        {
            _ExecuteDocumentOperation(request, callback, "SpDataProvider.EditProperties", fSpProxy.EditProperties);
        }

        /// <summary>
        /// Offers the request three cache lookups in a fixed order: a fresh pinned view item key,
        /// whether an edit copy exists, then any view item key. How each answer is used is decided
        /// inside the request.
        /// </summary>
        void _PrepareRequest(IExecuteResourceActionRequest request)
        {
            request.CollectPinnedLocatorFromViewCache(_QueryFreshCachedItemKeyForView);
            request.CollectLocatorFromEditCache(_HasCachedItemForEdit);
            request.CollectLocatorFromViewCache(_QueryCachedItemKeyForView);
        }

        /// <summary>
        /// The cache is updated before the caller's callback, so a callback that reads the cache
        /// already sees the new content or the removed edit copy.
        /// </summary>
        Action<IExecuteResourceActionResponse> _CreateContentActionCallback(Action<IExecuteResourceActionResponse> callback)
        {
            var contentCallback = new Action<IExecuteResourceActionResponse>(response =>
                {
                    _UpdateCache(response);
                    callback(response);
                });
            return contentCallback;
        }

        /// <summary>
        /// Web URLs reported by the response are always recorded first. Keys 1060 and 1061 then add
        /// content to the cache, keys 1001 and 1002 remove the edit copy, and any other key changes
        /// nothing more.
        /// </summary>
        void _UpdateCache(IExecuteResourceActionResponse response)
        {
            fCacheProvider.AddWebUrls(response.UpdatedRelativeWebUrls);
            switch (response.ActionKey)
            {
                case 1060:
                case 1061:
                    response.CollectCacheData(_CollectCacheData);
                    break;
                case 1001:
                case 1002:
                    response.RemoveCacheDataForEdit(_RemoveCacheDataForEdit);
                    break;
            }
        }

        /// <summary>
        /// The response exists before the work starts, so worker threads add results to it and the
        /// continuation passes that same object to _FinishTask and the callback.
        /// </summary>
        void _ExecuteDocumentOperation(IExecuteResourceActionRequest request, Action<IExecuteResourceActionResponse> callback,
                                       string loggerName, Func<ResourcePacket, SpNodeResult> opFunc)
        {
            var response = new ExecuteResourceActionResponse(request);
            var logger = _CreateScopedLogger(loggerName);

            _StartDocumentOperation(request, response, opFunc).ContinueOnMainThread(t => _FinishTask(t, response, callback, logger));
        }

        /// <summary>
        /// The packet is created on the calling thread, where it reads the cache. The work then
        /// runs Parallel.ForEach inside one long-running task, so AddNodeResult is called from
        /// several threads and results do not follow packet order. A throwing opFunc makes
        /// Parallel.ForEach throw an AggregateException, which faults the task. Results already
        /// added stay in the response.
        /// </summary>
        Task _StartDocumentOperation(IExecuteResourceActionRequest request, ExecuteResourceActionResponse response,
                                     Func<ResourcePacket, SpNodeResult> opFunc)
        {
            var operationPacket = ResourceOperationPacket.Create(request, fCacheProvider);
            return _StartLongTask(() => Parallel.ForEach(operationPacket.ResourcePackets, resourcePacket =>
                {
                    var nodeResult = opFunc(resourcePacket);
                    response.AddNodeResult(nodeResult);
                }));
        }

        /// <summary>
        /// Returns the view item key only if the cache judges it fresh; used for pinned locators.
        /// </summary>
        string _QueryFreshCachedItemKeyForView(ISpLocator locator)
        {
            return fCacheProvider.QueryFreshItemKey(_ToCacheId(locator), OpenMode.View);
        }

        /// <summary>
        /// Only presence is reported for an edit copy, not its key.
        /// </summary>
        bool _HasCachedItemForEdit(ISpLocator locator)
        {
            return fCacheProvider.HasItem(_ToCacheId(locator), OpenMode.Edit);
        }

        /// <summary>
        /// Unlike _QueryFreshCachedItemKeyForView, this accepts a view item regardless of
        /// freshness.
        /// </summary>
        string _QueryCachedItemKeyForView(ISpLocator locator)
        {
            return fCacheProvider.QueryItemKey(_ToCacheId(locator), OpenMode.View);
        }

        /// <summary>
        /// Gives check-in the local file of the edit copy, looked up under the locator's absolute
        /// URL.
        /// </summary>
        string _FindFilePathForEdit(ISpLocator locator)
        {
            return fCacheProvider.QueryCachedFilePath(_ToCacheId(locator), OpenMode.Edit);
        }
    }

    #endregion

    #region - Node Operations -

    internal sealed partial class SpDataProvider : ISpDataProvider
    {
        /// <summary>
        /// Passes ExecutionMode.Parallel explicitly, the same value as the default.
        /// </summary>
        public void CreateFolder(IExecuteNodeActionRequest request, Action<IExecuteNodeActionResponse> callback)
        {
            _ExecuteDocumentOperation(request, callback, "SpDataProvider.CreateFolder", fSpProxy.CreateFolder,
                ExecutionMode.Parallel);
        }

        /// <summary>
        /// Runs a single ListItemPacket rather than a per-item loop, and updates the cache from the
        /// created content before the caller's callback.
        /// </summary>
        public void CreateDocument(IExecuteNodeActionRequest request, Action<IExecuteNodeActionResponse> callback)
        {
            var response = new ExecuteNodeActionResponse(request);
            var contentCallback = _CreateContentActionCallback(callback);
            var logger = _CreateScopedLogger("SpDataProvider.CreateDocument");
            _CreateDocument(request, response, fSpProxy.CreateDocument)
                .ContinueOnMainThread(t => _FinishTask(t, response, contentCallback, logger));
        }

        /// <summary>
        /// Same path as CreateDocument; only the proxy operation differs.
        /// </summary>
        public void UploadDocument(IExecuteNodeActionRequest request, Action<IExecuteNodeActionResponse> callback)
        {
            var response = new ExecuteNodeActionResponse(request);
            var contentCallback = _CreateContentActionCallback(callback);
            var logger = _CreateScopedLogger("SpDataProvider.UploadDocument");
            _CreateDocument(request, response, fSpProxy.UploadDocument)
                .ContinueOnMainThread(t => _FinishTask(t, response, contentCallback, logger));
        }

        /// <summary>
        /// Web locations are resolved on the calling thread before the task starts, so the worker
        /// only performs the proxy call.
        /// </summary>
        Task _CreateDocument(IExecuteNodeActionRequest request, ExecuteNodeActionResponse response,
                             Func<ListItemPacket, SpNodeResult> opFunc)
        {
            var itemPacket = ListItemPacket.Create(request);
            _InitializeWebLocation(itemPacket);
            return _StartLongTask(() =>
                {
                    var noderesult = opFunc(itemPacket);
                    response.AddNodeResult(noderesult);
                });
        }

        /// <summary>
        /// Both locations are resolved through web URLs recorded earlier by login, web fetches,
        /// list queries and other responses. An operation issued before those URLs are recorded
        /// gets whatever FindWebUrl returns for an unknown location.
        /// </summary>
        void _InitializeWebLocation(ListItemPacket itemPacket)
        {
            var actionInfo = itemPacket.ActionInfo;
            actionInfo.FromWebLocation = fCacheProvider.FindWebUrl(actionInfo.FromLocation);
            actionInfo.ToWebLocation   = fCacheProvider.FindWebUrl(actionInfo.ToLocation);
        }

        public void RefreshNode(IExecuteNodeActionRequest request, Action<IExecuteNodeActionResponse> callback)
        {
            // The logger name is "SpDataProvider.Refresh" while the method is RefreshNode; log
            // searches must use the shorter name.
            _ExecuteDocumentOperation(request, callback, "SpDataProvider.Refresh", fSpProxy.RefreshDocument, ExecutionMode.Parallel);
        }

        public void Checkout(IExecuteNodeActionRequest request, Action<IExecuteNodeActionResponse> callback)
        {
            _ExecuteDocumentOperation(request, callback, "SpDataProvider.Checkout", fSpProxy.Checkout, ExecutionMode.Parallel);
        }

        /// <summary>
        /// Collects the edit copy's item key and local file path for each id before the task
        /// starts, then finishes through the check-in callback, which may update the cache twice.
        /// </summary>
        public void Checkin(IExecuteNodeActionRequest request, Action<IExecuteNodeActionResponse> callback)
        {
            request.CollectInfoFromEditCache(_CollectItemForEdit);
            request.CollectCheckinInfo(_FindFilePathForEdit);
            var contentCallback = _CreateCheckinActionCallback(callback);
            _ExecuteDocumentOperation(request, contentCallback, "SpDataProvider.Checkin", fSpProxy.Checkin,
                                      ExecutionMode.Parallel);
        }

        /// <summary>
        /// The wrapped callback lets _UpdateCache act on the response's action key after the cancel
        /// completes.
        /// </summary>
        public void CancelCheckout(IExecuteNodeActionRequest request, Action<IExecuteNodeActionResponse> callback)
        {
            var contentCallback = _CreateContentActionCallback(callback);
            _ExecuteDocumentOperation(request, contentCallback, "SpDataProvider.CancelCheckout", fSpProxy.CancelCheckout,
                                      ExecutionMode.Parallel);
        }

        public void Publish(IExecuteNodeActionRequest request, Action<IExecuteNodeActionResponse> callback)
        {
            _ExecuteDocumentOperation(request, callback, "SpDataProvider.Publish", fSpProxy.Publish, ExecutionMode.Parallel);
        }

        public void Unpublish(IExecuteNodeActionRequest request, Action<IExecuteNodeActionResponse> callback)
        {
            _ExecuteDocumentOperation(request, callback, "SpDataProvider.Unpublish", fSpProxy.Unpublish, ExecutionMode.Parallel);
        }

        public void RenameDocument(IExecuteNodeActionRequest request, Action<IExecuteNodeActionResponse> callback)
        {
            _ExecuteDocumentOperation(request, callback, "SpDataProvider.RenameDocument", fSpProxy.RenameDocument,
                ExecutionMode.Parallel);
        }

        /// <summary>
        /// Wrapped so that, for the keys _UpdateCache handles, cached data for the deleted
        /// documents can be dropped before the caller sees the response.
        /// </summary>
        public void DeleteDocument(IExecuteNodeActionRequest request, Action<IExecuteNodeActionResponse> callback)
        {
            var contentCallback = _CreateContentActionCallback(callback);
            _ExecuteDocumentOperation(request, contentCallback, "SpDataProvider.DeleteDocument", fSpProxy.DeleteDocument,
                ExecutionMode.Parallel);
        }

        public void FetchProperties(IExecuteNodeActionRequest request, Action<IExecuteNodeActionResponse> callback)
        {
            _ExecuteDocumentOperation(request, callback, "SpDataProvider.FetchProperties", fSpProxy.FetchProperties, ExecutionMode.Parallel);
        }

        public void EditProperties(IExecuteNodeActionRequest request, Action<IExecuteNodeActionResponse> callback)
        {
            _ExecuteDocumentOperation(request, callback, "SpDataProvider.EditProperties", fSpProxy.EditProperties, ExecutionMode.Parallel);
        }

        /// <summary>
        /// Copy and move use the per-item parallel path; each item packet gets its web locations
        /// resolved first.
        /// </summary>
        public void CopyDocuments(IExecuteNodeActionRequest request, Action<IExecuteNodeActionResponse> callback)
        {
            _ExecuteDocumentOperation(request, callback, "SpDataProvider.CopyDocuments", fSpProxy.CopyDocument,
                ExecutionMode.Parallel);
        }

        public void MoveDocuments(IExecuteNodeActionRequest request, Action<IExecuteNodeActionResponse> callback)
        {
            _ExecuteDocumentOperation(request, callback, "SpDataProvider.MoveDocuments", fSpProxy.MoveDocument,
                ExecutionMode.Parallel);
        }

        /// <summary>
        /// First updates the cache by the response's own action key, such as removing the edit copy
        /// for 1001 or 1002. If the response also carries content, it runs _UpdateCache again while
        /// TreatAs(1060) is in effect, so that content is added to the cache. The override is
        /// scoped by the using block and has been disposed before the caller's callback runs.
        /// </summary>
        Action<IExecuteNodeActionResponse> _CreateCheckinActionCallback(Action<IExecuteNodeActionResponse> callback)
        {
            var contentCallback = new Action<IExecuteNodeActionResponse>(response =>
            {
                _UpdateCache(response);
                if (response.HasContent)
                {
                    using (response.TreatAs(1060))
                    {
                        _UpdateCache(response);
                    }
                }
                callback(response);
            });
            return contentCallback;
        }

        /// <summary>
        /// The mode defaults to Parallel; only the export operations pass Serial.
        /// </summary>
        void _ExecuteDocumentOperation(IExecuteNodeActionRequest request, Action<IExecuteNodeActionResponse> callback,
            string loggerName, Func<ListItemPacket, SpNodeResult> opFunc,
            ExecutionMode execMode = ExecutionMode.Parallel)
        {
            var response = new ExecuteNodeActionResponse(request);
            var logger = _CreateScopedLogger(loggerName);

            _StartDocumentOperation(request, response, opFunc, execMode)
                .ContinueOnMainThread(t => _FinishTask(t, response, callback, logger));
        }

        /// <summary>
        /// Item packets come from DocumentOperationPacket with fetch profiles, and every item
        /// packet gets its web locations before any work begins. Serial mode runs the items in
        /// packet order on one task and skips any packet whose IsOperationCancelled is set when its
        /// turn comes. Parallel mode runs every packet with Parallel.ForEach and does not consult
        /// IsOperationCancelled.
        /// </summary>
        Task _StartDocumentOperation(IExecuteNodeActionRequest request, ExecuteNodeActionResponse response,
                                     Func<ListItemPacket, SpNodeResult> opFunc, ExecutionMode execMode)
        {
            var operationPacket = DocumentOperationPacket.Create(request, fFetchProfileManager);
            operationPacket.ItemPackets.ForEach(_InitializeWebLocation);
            if (execMode == ExecutionMode.Serial)
            {
                return _StartLongTask(() =>
                {
                    operationPacket.ItemPackets.ForEach(itemPacket =>
                    {
                        if (!itemPacket.IsOperationCancelled)
                        {
                            var noderesult = opFunc(itemPacket);
                            response.AddNodeResult(noderesult);
                        }
                    });
                });
            }
            return _StartLongTask(() => Parallel.ForEach(operationPacket.ItemPackets, itemPacket =>
                {
                    var noderesult = opFunc(itemPacket);
                    response.AddNodeResult(noderesult);
                }));
        }

        /// <summary>
        /// Overload for ids, used by node check-in; the document version above takes a locator.
        /// </summary>
        string _FindFilePathForEdit(IXId xid)
        {
            return fCacheProvider.QueryCachedFilePath(_ToCacheId(xid), OpenMode.Edit);
        }
    }

    #endregion

    #region - Folder Operations -

    internal sealed partial class SpDataProvider : ISpDataProvider
    {
        /// <summary>
        /// Wrapped so that _UpdateCache can act on the response's action key; for key 1023 it
        /// removes everything cached under the folder's path.
        /// </summary>
        public void DeleteFolder(IExecuteNodeActionRequest request, Action<IExecuteNodeActionResponse> callback)
        {
            var contentCallback = _CreateContentActionCallback(callback);
            _ExecuteDocumentOperation(request, contentCallback, "SpDataProvider.DeleteFolder", fSpProxy.DeleteFolder,
                ExecutionMode.Parallel);
        }

        /// <summary>
        /// Renames go through the generic per-item path with no cache update.
        /// </summary>
        public void RenameFolder(IExecuteNodeActionRequest request, Action<IExecuteNodeActionResponse> callback)
        {
            _ExecuteDocumentOperation(request, callback, "SpDataProvider.RenameFolder", fSpProxy.RenameFolder,
                ExecutionMode.Parallel);
        }
    }

    #endregion

    #region - Resource Operations -

    internal sealed partial class SpDataProvider : ISpDataProvider
    {
        /// <summary>
        /// Fetches the root web, its child webs and its lists as three attached child tasks that
        /// run concurrently. Each writes a different property of the response. The login callback
        /// records web URLs only after the caller's callback has run.
        /// </summary>
        public void Login(ILoginRequest request, Action<ILoginResponse> callback)
        {
            var connInfo = request.ConnectionInfo;
            var response = new LoginResponse(request);
            var loginCallback = _CreateLoginResponseCallback(callback);
            var logger = _CreateScopedLogger("SpDataProvider.Login");
            _StartFetchRootWebCollectionsTask(connInfo, response).ContinueOnMainThread(t => _FinishTask(t, response, loginCallback, logger));
        }

        /// <summary>
        /// The fetched web URLs are recorded before the caller's callback, so FindWebUrl can
        /// resolve them from inside that callback.
        /// </summary>
        public void FetchWeb(IFetchWebRequest request, Action<IFetchContainerResponse> callback)
        {
            var response = _CreateFetchContainerResponse(request);
            var fetchCallback = _CreateFetchContainerResponseCallback(callback);
            var logger = _CreateScopedLogger("SpDataProvider.FetchWeb");
            _StartFetchWebCollectionsTask(request, response)
                .ContinueOnMainThread(t => _FinishTask(t, response, fetchCallback, logger));
        }

        /// <summary>
        /// Unlike FetchWeb, list and folder fetches pass the caller's callback unwrapped and record
        /// no web URLs.
        /// </summary>
        public void FetchList(IFetchListRequest request, Action<IFetchContainerResponse> callback)
        {
            var response = _CreateFetchContainerResponse(request);
            var logger = _CreateScopedLogger("SpDataProvider.FetchList");
            _StartFetchListCollectionsTask(request, response)
                .ContinueOnMainThread(t => _FinishTask(t, response, callback, logger));
        }

        public void FetchFolder(IFetchFolderRequest request, Action<IFetchContainerResponse> callback)
        {
            var response = _CreateFetchContainerResponse(request);
            var logger = _CreateScopedLogger("SpDataProvider.FetchFolder");
            _StartFetchFolderCollectionsTask(request, response)
                .ContinueOnMainThread(t => _FinishTask(t, response, callback, logger));
        }

        public void FetchItem(IFetchItemRequest request, Action<IFetchItemResponse> callback)
        {
            var response = _CreateFetchItemResponse(request);
            var logger = _CreateScopedLogger("SpDataProvider.FetchItem");
            _StartFetchItemTask(request, response)
                .ContinueOnMainThread(t => _FinishTask(t, response, callback, logger));
        }

        /// <summary>
        /// The response's RelativeWebUrl is derived before any remote call, as the parent URL of
        /// the list's relative URL. It is recorded in the cache only after a response without
        /// error.
        /// </summary>
        public void QueryList(IQueryListRequest request, Action<IQueryListResponse> callback)
        {
            var response = new QueryListResponse
                {
                    RelativeWebUrl = request.ListRelativeUrl.GetParentUrl(),
                    Token = request.WorkPackage.Token
                };
            var queryCallback = _CreateQueryListResponseCallback(callback);
            var logger = _CreateScopedLogger("SpDataProvider.QueryList");
            _StartQueryListTask(request, response)
                .ContinueOnMainThread(t => _FinishTask(t, response, queryCallback, logger));
        }

        /// <summary>
        /// Copies DisplayFields from the request onto the response, as well as the web URL and
        /// token.
        /// </summary>
        public void QueryListItems(IQueryListItemsRequest request, Action<IQueryListItemsResponse> callback)
        {
            var response = new QueryListItemsResponse
            {
                RelativeWebUrl = request.ListRelativeUrl.GetParentUrl(),
                Token = request.WorkPackage.Token,
                DisplayFields = request.DisplayFields,
            };
            var queryCallback = _CreateQueryListItemsResponseCallback(callback);
            var logger = _CreateScopedLogger("SpDataProvider.QueryList");
            _StartQueryListItemsTask(request, response)
                .ContinueOnMainThread(t => _FinishTask(t, response, queryCallback, logger));
        }

        /// <summary>
        /// Only the first locator is looked up, so the request must hold at least one locator. With
        /// no cached data the result is Disabled. For several locators the first one's mode is kept
        /// and the second value is dropped; for example, three locators whose first has cached data
        /// give new VersionData of that mode with null.
        /// </summary>
        public VersionData QueryVersionData(IEnumerable<ISpLocator> locators)
        {
            // Reuses an array when one is passed, so the sequence is not enumerated twice by
            // FirstOrDefault and Count.
            var locatorArray = locators as ISpLocator[] ?? locators.ToArray();
            var cacheId = _ToCacheId(locatorArray.FirstOrDefault());
            var versionData = fCacheProvider.QueryVersionData(cacheId, OpenMode.Edit);
            if (versionData == null)
            {
                return new VersionData(VersionMode.Disabled, null);
            }
            if (locatorArray.Count() <= 1)
            {
                return versionData;
            }
            return new VersionData(versionData.VersionMode, null);
        }

        /// <summary>
        /// The child tasks are attached to this long task, which completes only after all three
        /// finish. Any of their exceptions becomes part of the task's exception and fails the login
        /// in _TryFinishFailedTask.
        /// </summary>
        Task _StartFetchRootWebCollectionsTask(ConnectionInfo connectionInfo, LoginResponse response)
        {
            return _StartLongTask(() =>
                {
                    _StartChildTask(() => response.RootWeb = fSpProxy.FetchRootWeb(connectionInfo));
                    _StartChildTask(() => response.Webs = fSpProxy.FetchRootChildWebs(connectionInfo));
                    _StartChildTask(() => response.Lists = fSpProxy.FetchLists(connectionInfo));
                });
        }

        Task _StartFetchWebCollectionsTask(IFetchWebRequest request, FetchContainerResponse response)
        {
            return _StartLongTask(() =>
                {
                    _StartChildTask(() => response.Self = fSpProxy.FetchWeb(request.Guid));
                    _StartChildTask(() => response.FirstCollection = fSpProxy.FetchChildWebs(request.Guid));
                    _StartChildTask(() => response.SecondCollection = fSpProxy.FetchLists(request.Guid));
                });
        }

        /// <summary>
        /// The item collection packet is built on the calling thread, outside the worker task.
        /// </summary>
        Task _StartFetchListCollectionsTask(IFetchListRequest request, FetchContainerResponse response)
        {
            var itemCollectionPacket = ListItemCollectionPacket.Create(request, fFetchProfileManager);
            return _StartLongTask(() =>
                {
                    _StartChildTask(() => response.Self = fSpProxy.FetchList(request.WebGuid, request.Guid));
                    _StartChildTask(() => response.FirstCollection = fSpProxy.FetchListItems(itemCollectionPacket));
                });
        }

        /// <summary>
        /// Builds separate packets for the folder itself and for its children, then fetches both
        /// concurrently as attached child tasks.
        /// </summary>
        Task _StartFetchFolderCollectionsTask(IFetchFolderRequest request, FetchContainerResponse response)
        {
            var selfPacket = ListItemPacket.Create(request, fFetchProfileManager);
            var childrenPacket = ListItemCollectionPacket.Create(request, fFetchProfileManager);
            return _StartLongTask(() =>
                {
                    _StartChildTask(() => response.Self = fSpProxy.FetchListItem(selfPacket));
                    _StartChildTask(() => response.FirstCollection = fSpProxy.FetchListItems(childrenPacket));
                });
        }

        /// <summary>
        /// A single fetch needs no child tasks, so the long task's own result fills Self.
        /// </summary>
        Task _StartFetchItemTask(IFetchItemRequest request, FetchItemResponse response)
        {
            var selfPacket = ListItemPacket.Create(request, fFetchProfileManager);
            return _StartLongTask(() => response.Self = fSpProxy.FetchListItem(selfPacket));
        }

        /// <summary>
        /// Fetches the list by its relative URL only; no packet or fetch profile is used.
        /// </summary>
        Task _StartQueryListTask(IQueryListRequest request, QueryListResponse response)
        {
            var relativeUrl = request.ListRelativeUrl;
            return _StartLongTask(() => response.Node = fSpProxy.FetchList(relativeUrl));
        }

        /// <summary>
        /// QueryListItemsPacket is built from the request directly, without a fetch profile.
        /// </summary>
        Task _StartQueryListItemsTask(IQueryListItemsRequest request, QueryListItemsResponse response)
        {
            var packet = new QueryListItemsPacket(request);
            return _StartLongTask(() => response.Nodes = fSpProxy.FetchListItems(packet));
        }

        /// <summary>
        /// The caller's callback runs first. Web URLs are recorded only when a root web was
        /// fetched, so a failed login records nothing.
        /// </summary>
        Action<ILoginResponse> _CreateLoginResponseCallback(Action<ILoginResponse> callback)
        {
            var loginCallback = new Action<ILoginResponse>(response =>
            {
                callback(response);
                if (response.RootWeb != null)
                {
                    fCacheProvider.AddWebUrls(response.RelativeWebUrls);
                }
            });
            return loginCallback;
        }

        /// <summary>
        /// Records the URLs before the caller's callback, the reverse of the login callback's
        /// order.
        /// </summary>
        Action<IFetchContainerResponse> _CreateFetchContainerResponseCallback(Action<IFetchContainerResponse> callback)
        {
            var fetchCallback = new Action<IFetchContainerResponse>(response =>
            {
                fCacheProvider.AddWebUrls(response.RelativeWebUrls);
                callback(response);
            });
            return fetchCallback;
        }

        /// <summary>
        /// These responses start at Success, so _TryFinishCompletedTask leaves that value in place
        /// instead of setting Completed.
        /// </summary>
        static FetchContainerResponse _CreateFetchContainerResponse(IFetchRequest request)
        {
            return new FetchContainerResponse
            {
                Id         = request.Id,
                Token      = request.WorkPackage.Token,
                ActionResult   = ActionResult.Success,
                ProfileName = request.ProfileName,
                TaskKey    = request.TaskKey,
                Source     = request.Source
            };
        }

        /// <summary>
        /// Same fields as _CreateFetchContainerResponse, for single-item fetches.
        /// </summary>
        static FetchItemResponse _CreateFetchItemResponse(IFetchRequest request)
        {
            return new FetchItemResponse
            {
                Id = request.Id,
                Token = request.WorkPackage.Token,
                ActionResult = ActionResult.Success,
                ProfileName = request.ProfileName,
                TaskKey = request.TaskKey,
                Source = request.Source
            };
        }

        /// <summary>
        /// Records the list's parent web URL after the caller's callback, and only when the
        /// response has no error.
        /// </summary>
        Action<IQueryListResponse> _CreateQueryListResponseCallback(Action<IQueryListResponse> callback)
        {
            var queryCallback = new Action<IQueryListResponse>(response =>
            {
                callback(response);
                if (!response.HasError)
                {
                    fCacheProvider.AddWebUrl(response.RelativeWebUrl);
                }
            });
            return queryCallback;
        }

        Action<IQueryListItemsResponse> _CreateQueryListItemsResponseCallback(Action<IQueryListItemsResponse> callback)
        {
            var queryCallback = new Action<IQueryListItemsResponse>(response =>
            {
                callback(response);
                if (!response.HasError)
                {
                    fCacheProvider.AddWebUrl(response.RelativeWebUrl);
                }
            });
            return queryCallback;
        }
    }

    #endregion

    #region - Legacy Checkout Operations -

    internal sealed partial class SpDataProvider : ISpDataProvider
    {
        /// <summary>
        /// Collects the edit copy's item key for each id before checkout, and updates the cache
        /// from the response afterwards.
        /// </summary>
        public void CheckoutContent(IExecuteNodeActionRequest request, Action<IExecuteNodeActionResponse> callback)
        {
            request.CollectInfoFromEditCache(_CollectItemForEdit);
            var contentCallback = _CreateContentActionCallback(callback);
            _ExecuteDocumentOperation(request, contentCallback, "SpDataProvider.CheckoutContent",
                                      fSpProxy.CheckoutContent, ExecutionMode.Parallel);
        }

        /// <summary>
        /// Collects both the edit copy's key and whether a view copy exists for each id, so the
        /// proxy can use cached content.
        /// </summary>
        public void FetchContent(IExecuteNodeActionRequest request, Action<IExecuteNodeActionResponse> callback)
        {
            request.CollectInfoFromEditCache(_CollectItemForEdit);
            request.CollectInfoFromViewCache(_HasCachedItemForView);
            var contentCallback = _CreateContentActionCallback(callback);
            _ExecuteDocumentOperation(request, contentCallback, "SpDataProvider.FetchContent", fSpProxy.FetchContent,
                ExecutionMode.Parallel);
        }
    }

    #endregion

    #region - Common Actions -

    internal sealed partial class SpDataProvider : ISpDataProvider
    {
        /// <summary>
        /// Answers at once on the calling thread with a fresh response. No remote call, logger,
        /// task or _FinishTask is involved, so the ActionResult is whatever the response
        /// constructor sets.
        /// </summary>
        public void FetchResourceId(IExecuteNodeActionRequest request, Action<IExecuteNodeActionResponse> callback)
        {
            callback(new ExecuteNodeActionResponse(request));
        }
    }

    #endregion

    #region - Import / Export Operations -

    internal sealed partial class SpDataProvider : ISpDataProvider
    {
        /// <summary>
        /// Runs one import through _StartImport with the caller's callback unwrapped, so the cache
        /// is not updated.
        /// </summary>
        public void Import(IExecuteNodeActionRequest request, Action<IExecuteNodeActionResponse> callback)
        {
            var response = new ExecuteNodeActionResponse(request);
            var logger = _CreateScopedLogger("SpDataProvider.Import");
            _StartImport(request, response, fSpProxy.Import)
                .ContinueOnMainThread(t => _FinishTask(t, response, callback, logger));
        }

        /// <summary>
        /// Exports use Serial mode, so items run one at a time in packet order and cancelled
        /// packets are skipped.
        /// </summary>
        public void ExportContainer(IExecuteNodeActionRequest request, Action<IExecuteNodeActionResponse> callback)
        {
            _ExecuteDocumentOperation(request, callback, "SpDataProvider.ExportContainer", fSpProxy.ExportContainer,
                ExecutionMode.Serial);
        }

        public void ExportDocuments(IExecuteNodeActionRequest request, Action<IExecuteNodeActionResponse> callback)
        {
            _ExecuteDocumentOperation(request, callback, "SpDataProvider.ExportDocument", fSpProxy.ExportDocument,
                ExecutionMode.Serial);
        }

        Action<IExecuteNodeActionResponse> _CreateContentActionCallback(Action<IExecuteNodeActionResponse> callback)
        {
            var contentCallback = new Action<IExecuteNodeActionResponse>(response =>
                {
                    _UpdateCache(response);
                    callback(response);
                });
            return contentCallback;
        }

        /// <summary>
        /// The packet, the transfer config and the transfer info are all built on the calling
        /// thread.
        /// </summary>
        Task _StartImport(IExecuteNodeActionRequest request, ExecuteNodeActionResponse response,
                           Func<ListItemPacket, ITransferInfo, SpNodeResult> opFunc)
        {
            var itemPacket = ListItemPacket.Create(request);
            var config     = _CreateTransferConfig(request);
            var info      = fTransfer.Build(config);
            if (info == null)
            {
                // A faulted Task here means the transfer info could not be built. The caller's
                // continuation still runs, so the import's callback receives the failure.
                var failed = new TaskCompletionSource<bool>();
                failed.SetException(new InvalidOperationException("Transfer info could not be built."));
                return failed.Task;
            }
            return _StartLongTask(() =>
                {
                    var noderesult = opFunc(itemPacket, info);
                    response.AddNodeResult(noderesult);
                });
        }

        /// <summary>
        /// A missing LinkAttrNames value becomes an empty string before Tokenize, while
        /// XmlFileExtensions is passed on as returned, possibly null. The destination is the first
        /// id's path, so IdCollection must not be empty, or First throws.
        /// </summary>
        TransferConfig _CreateTransferConfig(IExecuteNodeActionRequest request)
        {
            var names = request.GetValue<string>("LinkAttrNames") ?? string.Empty;
            var exts = request.GetValue<IEnumerable<string>>("XmlFileExtensions");
            return new TransferConfig
            {
                Paths = request.ActionInfo.LocalItems,
                ToLocation = request.IdCollection.First().Path,
                XmlFileExts = exts,
                LinkAttrNames = names.Tokenize()
            };
        }

        /// <summary>
        /// Returns the edit copy's item key for an id.
        /// </summary>
        string _CollectItemForEdit(IXId xid)
        {
            return fCacheProvider.QueryItemKey(_ToCacheId(xid), OpenMode.Edit);
        }

        /// <summary>
        /// Unlike the locator lookup for edit, this HasItem overload also receives the id itself,
        /// along with its cache id.
        /// </summary>
        bool _HasCachedItemForView(IXId xid)
        {
            return fCacheProvider.HasItem(_ToCacheId(xid), xid, OpenMode.View);
        }

        /// <summary>
        /// Node responses map action keys to cache work: 1001 and 1002 remove the node's edit copy,
        /// 1009, 1060 and 1061 add returned content, 1007 removes every cached copy for the id, and
        /// 1023 removes everything under the id's path. Other keys, and web URLs, are left alone
        /// here.
        /// </summary>
        void _UpdateCache(IExecuteNodeActionResponse response)
        {
            switch (response.ActionKey)
            {
                case 1001:
                case 1002:
                    response.ProvideNode(_RemoveCacheDataForEdit);
                    break;
                case 1009:
                case 1060:
                case 1061:
                    response.ProvideContent(_CollectCacheData);
                    break;
                case 1007:
                    response.ProvideId(_RemoveCacheData);
                    break;
                case 1023:
                    response.ProvideId(_RemoveCacheDataInFolder);
                    break;
            }
        }

        /// <summary>
        /// Content not flagged IsReadyForCache is ignored. Stored content is keyed by the converted
        /// path string, not by a CacheId.
        /// </summary>
        void _CollectCacheData(SpContent spContent)
        {
            if (spContent.IsReadyForCache)
            {
                fCacheProvider.AddItem(_ToNixPath(spContent.Id.Path), spContent);
            }
        }

        /// <summary>
        /// Drops only the Edit copy; a View copy of the same resource stays.
        /// </summary>
        void _RemoveCacheDataForEdit(IXNode node)
        {
            fCacheProvider.RemoveItem(_ToCacheId(node), OpenMode.Edit);
        }

        /// <summary>
        /// Drops the cached item in every open mode for this id.
        /// </summary>
        void _RemoveCacheData(IXId xid)
        {
            fCacheProvider.RemoveAll(_ToCacheId(xid));
        }

        /// <summary>
        /// Passes a path string rather than a CacheId, so the removal covers what the cache holds
        /// under that folder path.
        /// </summary>
        void _RemoveCacheDataInFolder(IXId xid)
        {
            fCacheProvider.RemoveAll(_ToNixPath(xid.Path));
        }
    }

    #endregion

    #region - Recycle Bin Operations -

    internal sealed partial class SpDataProvider : ISpDataProvider
    {
        /// <summary>
        /// The recycle-bin operations finish through their own _FinishTask overload below, which
        /// never changes an ActionResult.
        /// </summary>
        public void FetchRecycleBin(IFetchRecycleBinRequest request, Action<IFetchRecycleBinResponse> callback)
        {
            var relativeUrl = request.RelativeWebUrl;
            var response    = new FetchRecycleBinResponse();
            var logger      = _CreateScopedLogger("SpDataProvider.FetchRecycleBin");
            _StartLongTask(() => response.Result = fSpProxy.FetchRecycleBin(relativeUrl))
                .ContinueOnMainThread(t => _FinishTask(t, response, callback, logger));
        }

        /// <summary>
        /// Copies the request's ActionKey onto the response; the packet is built on the calling
        /// thread.
        /// </summary>
        public void RestoreRecycledItems(IExecuteNodeActionRequest request, Action<IFetchRecycleBinResponse> callback)
        {
            var packet   = new RecycleBinActionPacket(request);
            var response = new FetchRecycleBinResponse {ActionKey = request.ActionKey};
            var logger   = _CreateScopedLogger("SpDataProvider.RestoreRecycledItems");
            _StartLongTask(() => response.Result = fSpProxy.RestoreRecycledItems(packet))
                .ContinueOnMainThread(t => _FinishTask(t, response, callback, logger));
        }

        public void DeleteRecycledItems(IExecuteNodeActionRequest request, Action<IFetchRecycleBinResponse> callback)
        {
            var packet   = new RecycleBinActionPacket(request);
            var response = new FetchRecycleBinResponse {ActionKey = request.ActionKey};
            var logger   = _CreateScopedLogger("SpDataProvider.DeleteRecycledItems");
            _StartLongTask(() => response.Result = fSpProxy.DeleteRecycledItems(packet))
                .ContinueOnMainThread(t => _FinishTask(t, response, callback, logger));
        }

        /// <summary>
        /// The callback runs first, even when the task failed. The task's exception is then
        /// rethrown only so that the catch logs it; nothing is recorded on the response. Because
        /// the argument types match this non-generic signature exactly, C# overload resolution
        /// picks it over the generic _FinishTask.
        /// </summary>
        static void _FinishTask(Task task, IFetchRecycleBinResponse response, Action<IFetchRecycleBinResponse> callback,
                                ScopedLogger logger)
        {
            try
            {
                logger.Exit();
                if (callback != null)
                {
                    callback(response);
                }
                if (task.Exception != null)
                    throw task.Exception;
            }
            catch (AggregateException e)
            {
                // Logs the response's runtime type, while the generic overload logs the type
                // argument.
                logger.Log(string.Format("SpDataProvider._FinishTask<{0}>", response.GetType()));
                logger.Log(string.Join("\n", e.ToMessages()));
            }
        }
    }

    #endregion

    #region - Miscellaneous -

    internal sealed partial class SpDataProvider : ISpDataProvider
    {
        /// <summary>
        /// Runs synchronously on the caller's thread. The cached web URL for the locator is passed
        /// to the proxy, which returns the answer together with a web URL; that URL is recorded so
        /// later lookups can resolve it.
        /// </summary>
        public string QueryLockingAccount(ISpLocator locator)
        {
            var relativeUrl = fCacheProvider.FindWebUrl(locator.AbsolutePath);
            var answer      = fSpProxy.QueryLockingAccount(locator, relativeUrl);
            fCacheProvider.AddWebUrls(answer.Item2.AsCollection());
            return answer.Item1;
        }

        /// <summary>
        /// Same flow as QueryLockingAccount: cached web URL in, answer and web URL out, web URL
        /// recorded.
        /// </summary>
        public string QueryResourceId(ISpLocator locator)
        {
            var relativeUrl = fCacheProvider.FindWebUrl(locator.AbsolutePath);
            var answer      = fSpProxy.QueryResourceId(locator, relativeUrl);
            fCacheProvider.AddWebUrls(answer.Item2.AsCollection());
            return answer.Item1;
        }
    }

    #endregion
 
    #region - Operation Environment -

    internal sealed partial class SpDataProvider
    {
        /// <summary>
        /// Stores the collaborators as given; the constructor checks none of them for null.
        /// </summary>
        public SpDataProvider(IFetchProfileManager fetchProfileManager, ISpCacheProvider cacheProvider, ISpProxy spProxy,
            ITransferInfoBuilder transfer, IXLogger logger)
        {
            fFetchProfileManager = fetchProfileManager;
            fCacheProvider = cacheProvider;
            fSpProxy       = spProxy;
            fTransfer      = transfer;
            fLogger        = logger;
        }
    }

    internal sealed partial class SpDataProvider
    {
        #region - Operation Task -

        /// <summary>
        /// LongRunning hints to the scheduler that the action blocks, because proxy calls are
        /// synchronous and may hold the thread for a long time.
        /// </summary>
        static Task _StartLongTask(Action action)
        {
            return Task.Factory.StartNew(action, TaskCreationOptions.LongRunning);
        }

        static Task<TResult> _StartLongTask<TResult>(Func<TResult> action)
        {
            return Task<TResult>.Factory.StartNew(action, TaskCreationOptions.LongRunning);
        }

        /// <summary>
        /// The task attaches only when this is called inside a running task, as in the fetch
        /// methods. The parent then waits for it and collects its exceptions. The returned Task is
        /// discarded, so outside a parent nothing waits for it.
        /// </summary>
        static void _StartChildTask(Action action)
        {
            Task.Factory.StartNew(action, TaskCreationOptions.AttachedToParent);
        }

        #endregion

        #region - Callback -

        /// <summary>
        /// The logger's Exit is called first on every path. A cancelled response returns before the
        /// callback, so neither the caller's callback nor any cache update wrapped into it runs.
        /// Otherwise the response is marked Failed or Completed and the callback is invoked. Only
        /// an AggregateException thrown by these steps or by the callback is caught and logged;
        /// other exceptions leave the continuation.
        /// </summary>
        static void _FinishTask<TResponse>(Task task, TResponse response, Action<TResponse> callback, ScopedLogger logger)
            where TResponse : IActionResponse
        {
            try
            {
                logger.Exit();
                if (_TryFinishCancelledTask(response))
                    return;
                if (!_TryFinishFailedTask(task, response))
                {
                    _TryFinishCompletedTask(response);
                }
                if (callback != null)
                {
                    callback(response);
                }
            }
            catch (AggregateException e)
            {
                logger.Log(string.Format("SpDataProvider._FinishTask<{0}>", typeof (TResponse)));
                logger.Log(string.Join("\n", e.ToMessages()));
            }
        }

        /// <summary>
        /// A response counts as cancelled when its ICancellable flag is set or its ActionResult was
        /// already Cancelled; the flag forces the result to Cancelled.
        /// </summary>
        static bool _TryFinishCancelledTask<TResponse>(TResponse response)
            where TResponse : IActionResponse
        {
            var cancellable = response as ICancellable;
            if (cancellable != null && cancellable.Cancelled)
                response.ActionResult = ActionResult.Cancelled;
            return response.ActionResult == ActionResult.Cancelled;
        }

        static bool _TryFinishFailedTask<TResponse>(Task task, TResponse response)
            where TResponse : IActionResponse
        {
            // A fault of the work or of one of its child fetches becomes the response's error (the
            // one inner exception when there is only one); a response that carries an error of its
            // own fails the same way.
            if (task.Exception != null)
            {
                // One failing Parallel.ForEach item faults the task with an aggregate that wraps
                // another aggregate around the one real exception. Flatten removes both layers, so
                // the response holds that exception itself rather than the wrapper.
                var inner = task.Exception.Flatten().InnerExceptions;
                response.Exception = inner.Count == 1 ? inner[0] : task.Exception;
            }
            // Also catches errors a response holds without any task fault, since it checks the
            // response's HasError rather than only the exception set above.
            if (!response.HasError)
                return false;
            response.ActionResult = ActionResult.Failed;
            return true;
        }

        static void _TryFinishCompletedTask<TResponse>(TResponse response)
            where TResponse : IActionResponse
        {
            // The response puts its results together (a login's root web takes its webs and
            // lists). A result set on the way (Success, Skip) stays; only a response still at
            // Started is marked as completed.
            response.Initialize();
            if (response.ActionResult == ActionResult.Started)
                response.ActionResult = ActionResult.Completed;
        }
        #endregion

        #region - Logger -

        /// <summary>
        /// Every operation gets a named logger whose Exit is called in _FinishTask once the work
        /// has ended.
        /// </summary>
        ScopedLogger _CreateScopedLogger(string message)
        {
            return new ScopedLogger(fLogger, message);
        }

        #endregion
    }
 
    #endregion

}
