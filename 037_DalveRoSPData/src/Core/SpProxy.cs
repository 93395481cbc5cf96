/*
 * Exposes SharePoint document, folder, list, web and recycle-bin operations through the client
 * object model and reports outcomes as result objects, not thrown exceptions. Resource-packet
 * operations locate a file by its path under a web URL; if that fails they search candidate webs
 * and record the web they found. List-item-packet operations resolve their file, folder or list
 * through SpFSObjects, run one or more actions, then re-read the item to report its current state,
 * marking it removed when it can no longer be found. Each public call obtains its own client
 * context from the active connection and disposes it before returning. Lock status is derived from
 * the checkout user and the presence of an edit-mode cache entry.
 */
using Microsoft.SharePoint.Client;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using DalveRo.Library.Extension;
using DalveRo.Library.Model;
using DalveRo.Library.X;
using DalveRo.Library.Transfer;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Data.Extension;
using DalveRo.SP.Data.Internal;
using DalveRo.SP.Data.Model;
using DalveRo.SP.Data.Packet;
using DalveRo.Library.Log;
using File = Microsoft.SharePoint.Client.File;

namespace DalveRo.SP.Data.Core
{
    internal sealed partial class SpProxy: ISpProxy
    {
        private readonly IXLogger fLogger;
        private readonly IL10NService fL10NService;
        private readonly ISpFactory fSpFactory;
        /// <summary>
        /// Consulted only when computing lock status, to tell a lock held with a local edit copy
        /// from one held without.
        /// </summary>
        private readonly ISpCacheProvider fCacheProvider;
        /// <summary>
        /// Source of the active connection and active user identity, and a cache of
        /// login-name-to-id lookups used by list queries.
        /// </summary>
        private readonly ISpUserManager fUserManager;
        /// <summary>
        /// Supplies the server-version flag used by imports and the settings passed when a folder
        /// is loaded.
        /// </summary>
        private readonly ISpConfig fConfig;

        public SpProxy(IXLogger logger, IL10NService l10NService, ISpFactory spFactory, ISpCacheProvider cacheProvider, ISpUserManager userManager, ISpConfig spConfig)
        {
            fL10NService = l10NService;
            fLogger = logger;
            fSpFactory = spFactory;
            fCacheProvider = cacheProvider;
            fUserManager = userManager;
            fConfig = spConfig;
        }

        /// <summary>
        /// Checks out the file unless the active user already holds it, then downloads its bytes.
        /// The file lookup skips list-item fields because _TryCheckout loads them afterwards, and
        /// _CreateResult needs them. An error at any step returns early with that step's result and
        /// no content.
        /// </summary>
        public SpNodeResult CheckoutResource(ResourcePacket packet)
        {
            using (var context = _ClientContext)
            {
                // A lookup failure comes back already marked removed, so callers treat an
                // unreachable file as gone.
                var fr = _TryFindFile(context, packet, false);
                if (fr.Item2 != null)
                    return fr.Item2;
                var file = fr.Item1;
                // A null return means success; any non-null value is the error result to hand back
                // as is.
                var rs = _TryCheckout(context, packet, file);
                if (rs != null)
                    return rs;
                rs = _CreateResult(file, packet);
                return _FetchData(context, packet, file, rs);
            }
        }

        /// <summary>
        /// Uploads local content when the packet carries a path, then checks in. The upload must
        /// come first so the version created by check-in holds the new bytes. The final result is
        /// built from list-item fields that _TryCheckin loads.
        /// </summary>
        public SpNodeResult CheckinResource(ResourcePacket packet)
        {
            using (var context = _ClientContext)
            {
                var fr = _TryFindFile(context, packet, false);
                if (fr.Item2 != null)
                    return fr.Item2;
                var file = fr.Item1;
                if (packet.HasLocalFilePath)
                {
                   var rs = _UploadData(context, packet, file);
                   if (rs != null)
                        return rs;
                    _NotifyProgress(packet, NlsKey.UploadData);
                }

                // Check-in also reloads the list item, or checks the file out again when the
                // packet asks to keep the lock.
                var r2 = _TryCheckin(context, packet, file);
                if (r2 != null)
                    return r2;
                return _CreateResult(file, packet);
            }
        }

        /// <summary>
        /// Undoes the checkout, discarding server-side pending changes, and returns the refreshed
        /// node without content.
        /// </summary>
        public SpNodeResult CancelCheckoutResource(ResourcePacket packet)
        {
            using (var context = _ClientContext)
            {
                var fr = _TryFindFile(context, packet, false);
                if (fr.Item2 != null)
                    return fr.Item2;
                var file = fr.Item1;
                var rs = _TryCancelCheckout(context, packet, file);
                if (rs != null)
                    return rs;
                return _CreateResult(file, packet);
            }
        }

        /// <summary>
        /// Finds the file with list-item fields loaded. If the caller's view cache already matches
        /// the node's key, it returns the node without downloading the file.
        /// </summary>
        public SpNodeResult FetchResource(ResourcePacket packet)
        {
            using (var context = _ClientContext)
            {
                var fr = _TryFindFile(context, packet, true);
                if (fr.Item2 != null)
                    return fr.Item2;
                var file = fr.Item1;
                var rs = _CreateResult(file, packet);
                // Skipping the download here is what makes a repeated view cheap; a key mismatch
                // falls through to a full fetch.
                if (_HasCacheForView(packet, rs))
                    return rs;
                return _FetchData(context, packet, file, rs);
            }
        }

        /// <summary>
        /// Each public call gets a fresh context; the private overload does the work so
        /// _EditProperties can reuse the same context.
        /// </summary>
        public SpNodeResult FetchProperties(ResourcePacket packet)
        {
            using (var context = _ClientContext)
            {
                return _FetchProperties(context, packet);
            }
        }


        public SpNodeResult EditProperties(ResourcePacket packet)
        {
            using (var context = _ClientContext)
            {
                return _EditProperties(context, packet);
            }
        }

        /// <summary>
        /// Builds a node result whose FieldValues are the node's field data, and adds the parent
        /// list id. If the list fetch fails, the node is still returned, with the exception
        /// attached, so the caller keeps the field values.
        /// </summary>
        private SpNodeResult _FetchProperties(ClientContext context, ResourcePacket packet)
        {
            var fr = _TryFindFile(context, packet, true);
            if (fr.Item2 != null)
                return fr.Item2;
            var file = fr.Item1;
            var rs = _CreateResult(file, packet);
			// Stop before the cast below, which needs a valid list-item node.
			if (rs.HasError)
				return rs;
            rs.FieldValues = ((ISpItem) rs.Node).Data;
			try
			{
				// The parent list is fetched in a separate round trip through the same loading
				// path the list-browsing calls use.
				var list = _FetchList(context, file.ListItemAllFields.ParentList);
				rs.ListId = ((SpContainer) list).Id;
			}
			catch (Exception ex)
			{
				rs.Exception = ex;
			}
            return rs;
        }

        /// <summary>
        /// Writes the packet's key/value pairs to the file's list item, then re-reads all
        /// properties in the same context so the result shows the stored values. An update failure
        /// returns only the locator and the exception.
        /// </summary>
        private SpNodeResult _EditProperties(ClientContext context, ResourcePacket packet)
        {
            var fr = _TryFindFile(context, packet, true);
            if (fr.Item2 != null)
                return fr.Item2;
            try
            {
                _UpdateFileProperties(fr.Item1, packet.ActionInfo.KeyValues);
            }
            catch (Exception ex)
            {
                return new SpNodeResult(packet.Locator, ex);
            }
            return _FetchProperties(context, packet);
        }

        /// <summary>
        /// Checks out only when the file is not already checked out to the active user, so
        /// repeating a checkout is harmless. In both cases it loads the list item and the parent
        /// list's id, web id and versioning flags, which result and content building read
        /// afterwards. Returns null on success, or an error result.
        /// </summary>
        private SpNodeResult _TryCheckout(ClientContext context, ResourcePacket packet, File file)
        {
            try
            {
                if (!HasMyLock(file))
                {
                    file.CheckOut();
                    _ExecuteAndNotify(packet, file, NlsKey.CheckOutDone);
                }
                // Runs even when no checkout happened, because the earlier lookup loaded only the
                // URL and checkout fields.
                context.LoadAndExecute(file, f => f.ListItemAllFields,
                    f => f.ListItemAllFields.ParentList.Id,
                    f => f.ListItemAllFields.ParentList.ParentWeb.Id,
                    f => f.ListItemAllFields.ParentList.EnableVersioning,
                    f => f.ListItemAllFields.ParentList.EnableMinorVersions);
                return null;
            }
            catch (Exception ex)
            {
                return new SpNodeResult(packet.Locator, ex);
            }
        }

        /// <summary>
        /// Checks in with the packet's comment and version mode, mapped to a check-in type. With
        /// retain-lock requested it checks the file straight back out, which also loads the
        /// list-item fields; otherwise it loads just the list item for the result.
        /// </summary>
        private SpNodeResult _TryCheckin(ClientContext context, ResourcePacket packet, File file)
        {
            try
            {
                var a = packet.ActionInfo;
                file.CheckIn(a.Comment, a.VersionMode.ToCheckinType());
                _ExecuteAndNotify(packet, file, NlsKey.CheckInDone);
                if (packet.ActionInfo.RetainLockRequested)
                    _TryCheckout(context, packet, file);
                else
                    context.LoadAndExecute(file, f => f.ListItemAllFields);
                return null;
            }
            catch (Exception ex)
            {
                return new SpNodeResult(packet.Locator, ex);
            }
        }

        /// <summary>
        /// Undoes the checkout, sends it with a notification, then reloads the list item so the
        /// result reflects the released lock.
        /// </summary>
        private SpNodeResult _TryCancelCheckout(ClientContext context, ResourcePacket packet, File file)
        {
            try
            {
                file.UndoCheckOut();
                _ExecuteAndNotify(packet, file, NlsKey.CancelCheckOutDone);
                context.LoadAndExecute(file, f => f.ListItemAllFields);
                return null;
            }
            catch (Exception ex)
            {
                return new SpNodeResult(packet.Locator, ex);
            }
        }

        /// <summary>
        /// Wraps the lookup so callers get either a file or an error result, never an exception.
        /// Any lookup failure becomes a result marked removed, keyed by the packet's locator.
        /// </summary>
        private static Tuple<File, SpNodeResult> _TryFindFile(ClientContext context, ResourcePacket packet, bool fetchFields = false)
        {
            Microsoft.SharePoint.Client.File file = null;
            SpNodeResult r = null;
            try
            {
                file = _FindFile(context, packet, fetchFields);
            }
            catch (Exception ex)
            {
                r = new SpNodeResult(packet.Locator, ex).MarkRemoved();
            }
            return new Tuple<File, SpNodeResult>(file, r);
        }
        /// <summary>
        /// Opens the web named by the packet and tries to load the file there. If that fails, it
        /// looks for another web that the locator might belong to and retries once. When no web is
        /// found, the bare throw rethrows the first lookup's exception with its stack intact.
        /// </summary>
        private static File _FindFile(ClientContext context, ResourcePacket packet, bool fetchFields)
        {
            var locator = packet.Locator;
            var startWeb = context.Site.OpenWeb(packet.RelativeWebUrl);
            try
            {
                return _LoadFile(context, startWeb, locator, fetchFields);
            }
            catch (Exception)
            {
                // On success this also writes the found web's URL into the packet, so later
                // results can report the corrected location.
                var web = _TryFindWeb(context, packet, startWeb, locator);
                if (web == null)
                    throw;
                return _LoadFile(context, web, locator, fetchFields);
            }
        }

        /// <summary>
        /// Resolves the file by the locator's absolute path under the given web and loads it in one
        /// round trip, so a missing file fails here. With fetchFields it also loads the list item
        /// and the parent list's id, web id and versioning flags; otherwise only the URL and
        /// checkout data that HasMyLock reads.
        /// </summary>
        private static File _LoadFile(ClientContext context, Web web, ISpLocator locator, bool fetchFields)
        {
            var file = web.GetFileByServerRelativeUrl(locator.AbsolutePath);
            if (fetchFields)
                context.LoadAndExecute(file,
                    f => f.ServerRelativeUrl,
                    f => f.CheckOutType,
                    f => f.CheckedOutByUser.Id,
                    f => f.ListItemAllFields,
                    f => f.ListItemAllFields.ParentList.Id,
                    f => f.ListItemAllFields.ParentList.ParentWeb.Id,
                    f => f.ListItemAllFields.ParentList.EnableVersioning,
                    f => f.ListItemAllFields.ParentList.EnableMinorVersions);
            else
              context.LoadAndExecute(file,
                    f => f.ServerRelativeUrl,
                    f => f.CheckOutType,
                    f => f.CheckedOutByUser.Id);
            return file;
        }

        /// <summary>
        /// Same search as the overload below, but it records the found web's URL in the packet.
        /// </summary>
        private static Web _TryFindWeb(ClientContext context, ResourcePacket packet, Web web, ISpLocator locator)
        {
            var web2 = _TryFindWeb(context, web, locator);
            if (web2 != null)
                packet.UpdateRelativeWebUrl(web2.ServerRelativeUrl);
            return web2;

        }
        /// <summary>
        /// Loads the start web's server-relative URL first, because _FindWeb builds its candidate
        /// list from it.
        /// </summary>
        private static Web _TryFindWeb(ClientContext context, Web web, ISpLocator locator)
        {
            context.LoadAndExecute(web, w => w.ServerRelativeUrl);
            return _FindWeb(context, web, locator);
        }

        /// <summary>
        /// Asks the locator for candidate web URLs based on the start web and opens them in order.
        /// It keeps the last one that loads and stops at the first that fails. With candidates A, B
        /// and C where A and B load and C fails, B is returned; if A fails, the result is null.
        /// </summary>
        private static Web _FindWeb(ClientContext context, Web startWeb, ISpLocator locator)
        {
            var startWebAbsUri = startWeb.ServerRelativeUrl;
            var candidates = locator.CreateWebUrlCandidates(startWebAbsUri);
            Web web = null;
            foreach (var r in candidates)
            {
                try
                {
                    var w = context.Site.OpenWeb(r);
                    context.LoadAndExecute(w, _w => _w.ServerRelativeUrl);
                    web = w;
                }
                catch (Exception)
                {
                    break;
                }
            }
            return web;
        }

        /// <summary>
        /// Turns the file's list item into a node, with no field-name filter and lock status from
        /// _ToLockStatus. The web URL is set on the result only when the lookup moved to another
        /// web, so callers can tell when their stored location is stale.
        /// </summary>
        private SpNodeResult _CreateResult(Microsoft.SharePoint.Client.File file, ResourcePacket packet)
        {
            var node = fSpFactory.CreateSpListItem(file.ListItemAllFields, null, _ToLockStatus);
            if (!packet.RelativeWebUrlUpdated)
                return new SpNodeResult(node);
            return new SpNodeResult(node){ RelativeWebUrl = packet.RelativeWebUrl};
        }

        /// <summary>
        /// True only when the packet has a view cache, a node was built and the node matches the
        /// cached key.
        /// </summary>
        private static bool _HasCacheForView(ResourcePacket packet, SpNodeResult result)
        {
            return packet.HasCacheForView && result.Node != null && result.Node.MatchByKey(packet.CacheKeyForView);
        }
        /// <summary>
        /// Downloads the file's bytes with a direct binary request by server-relative URL and wraps
        /// them into a new result. Only the node is carried over from the passed result, plus the
        /// corrected web URL when the packet has one.
        /// </summary>
        private static SpNodeResult _FetchData(ClientContext context, ResourcePacket packet, Microsoft.SharePoint.Client.File file, SpNodeResult result)
        {
            using (var info = Microsoft.SharePoint.Client.File.OpenBinaryDirect(context, file.ServerRelativeUrl))
            {
                var content = _CreateSpContent(packet, file, result, info);
                if (packet.RelativeWebUrlUpdated)
                    return new SpNodeResult(result.Node){ Content = content, RelativeWebUrl = packet.RelativeWebUrl };
                return new SpNodeResult(result.Node){ Content = content};
            }
        }

		/// <summary>
		/// Requires the result's node to be an SpNode, because the cast throws otherwise. Callers
		/// load the parent list's versioning flags before this runs. The whole stream is read into
		/// memory.
		/// </summary>
		private static SpContent _CreateSpContent(ResourcePacket packet, Microsoft.SharePoint.Client.File file, SpNodeResult result, FileInformation info)
		{
			var node = (SpNode) result.Node;
			return new SpContent
			{
				Node = result.Node,
				Id = node.Id,
				Path = file.GuidPath(),
				VersionMode = file.QueryVersionMode(),
				RelativeWebUrl = packet.RelativeWebUrl,
				LockStatus = node.LockStatus,
				Data = info.Stream.ReadAll()
			};
		}

        /// <summary>
        /// Streams the local file to the server's copy with overwrite on. Opening the local file
        /// sits outside the try, so a missing or locked local file throws to the caller instead of
        /// becoming a result.
        /// </summary>
        private static SpNodeResult _UploadData(ClientContext context, ResourcePacket packet, Microsoft.SharePoint.Client.File file)
        {
            using (var fs = new FileStream(packet.LocalFilePath, FileMode.Open, FileAccess.Read))
            {
                try
                {
                    Microsoft.SharePoint.Client.File.SaveBinaryDirect(context, file.ServerRelativeUrl, fs, true);
                    return null;
                }
                catch (Exception ex)
                {
                    return new SpNodeResult(packet.Locator, ex);
                }
            }
        }

        /// <summary>
        /// Loading the file executes the queued request, so any pending checkout, check-in or
        /// similar call is sent before the progress message goes out.
        /// </summary>
        private void _ExecuteAndNotify(ResourcePacket packet, Microsoft.SharePoint.Client.File file, NlsKey nlsKey)
        {
            var context = file.Context;
            context.LoadAndExecute(file);
            _NotifyProgress(packet, nlsKey);
        }


        /// <summary>
        /// A packet with an edit cache skips the checkout and only checks that the server copy is
        /// still locked by the active user and matches the cache. Otherwise it tries to check out,
        /// ignoring failures, and re-reads the node. Content is downloaded only if the active user
        /// now holds the lock.
        /// </summary>
        public SpNodeResult CheckoutContent(ListItemPacket packet)
        {
            using(var context = _ClientContext)
            {
                var spObjects = new SpFSObjects(context, packet);
                if (packet.HasCacheForEdit)
                    return _CheckServerCopyConsistency(context, packet, spObjects);

                // Failures are ignored here because the node read below shows whether the lock was
                // actually taken.
                DalveRo.Library.Extension.Language.NoThrow(() =>
                {
                    var file = spObjects.File;
                    file.CheckOut();
                    _ExecuteAndNotify(packet, file, NlsKey.CheckOutDone);
                }, null);

                var result = _FetchNode(packet, context, spObjects, null);
                // A node held by someone else, or no longer present, comes back without content
                // instead of as an error.
                if (result.Removed || !((SpNode) result.Node).HasMyLock)
                    return result;

                return _FetchContent(context, packet, spObjects.File, result);
            }
        }

        /// <summary>
        /// Verifies the lock and cache key, uploads the local file, checks it in, then either
        /// checks it out again or re-reads the node. Every step after the consistency check returns
        /// its own error result.
        /// </summary>
        public SpNodeResult CheckinContent(ListItemPacket packet)
        {
            using(var context = _ClientContext)
            {
                var spObjects = new SpFSObjects(context, packet);
                var r = _CheckServerCopyConsistency(context, packet, spObjects);
                if (r.HasError)
                    return r;

                // Loads the file so its server-relative URL is known for the upload.
                context.LoadAndExecute(spObjects.File);

                var err = _UploadData(context, packet, spObjects.File);
                if (err != null)
                    return err;

                _NotifyProgress(packet, NlsKey.UploadData);

                try
                {
                    _Checkin(context, packet, spObjects.File);
                }
                catch (Exception ex)
                {
                    // The node from the consistency check is kept so the caller still sees the
                    // item with the failure.
                    return new SpNodeResult(r.Node, ex);
                }
                // Re-checkout goes through a fresh SpFSObjects in the same context and returns the
                // refreshed node itself.
                if (packet.ActionInfo.RetainLockRequested)
                    return _DoSpActionImpl(context, packet, _Checkout);
                return _FetchNode(packet, context, spObjects, null); 
            }
        }

        /// <summary>
        /// Re-reads the node and downloads content unless the view cache is current. Unlike the
        /// resource variant, the cache match here uses the packet's id.
        /// </summary>
        public SpNodeResult FetchContent(ListItemPacket packet)
        {
            using(var context = _ClientContext)
            {
                var spObjects = new SpFSObjects(context, packet);
                var result = _FetchNode(packet, context, spObjects, null);
                if (result.Removed)
                    return result;

                if (packet.HasCacheForView && result.Node != null && result.Node.MatchByKey(packet.Id))
                    return result;
                return _FetchContent(context, packet, spObjects.File, result);
            }
        }


        /// <summary>
        /// Creates the transfer's folders and then uploads its files into the packet's folder. Each
        /// failed item is collected rather than stopping the run. Any errors are returned together
        /// in one AggregateException on a result keyed by the packet id.
        /// </summary>
        public SpNodeResult Import(ListItemPacket packet, ITransferInfo info)
        {
            using (var context = _ClientContext)
            {
                var spObjects = new SpFSObjects(context, packet);
                var errors = _Import(context, spObjects.Folder, info, packet).ToArray();
                return errors.IsEmpty() ? new SpNodeResult(packet.Id) : new SpNodeResult(packet.Id, new AggregateException(errors));
            }
        }

        /// <summary>
        /// Copies a server folder tree to disk in two passes: first it creates local folders and
        /// collects file items, then it downloads each file. Server paths are rebased from the
        /// folder's parent URL onto the local base, under which a folder named after the packet is
        /// created first. Cancellation is checked between stages and per item; a cancelled run
        /// returns a plain result.
        /// </summary>
        public SpNodeResult ExportContainer(ListItemPacket packet)
        {
            using (var context = _ClientContext)
            {
                var spObjects = new SpFSObjects(context, packet);
                var result = new SpNodeResult(packet.Id);

                string parentFolderUrl;
                try
                {
                    // Loading the folder must come before reading the parent URL and item
                    // collection, which depend on it.
                    spObjects.LoadFolder(fConfig);
                    parentFolderUrl = spObjects.FolderParentUrl;
                }
                catch (Exception ex)
                {
                    return new SpNodeResult(packet.Id, ex);
                }

                if (packet.IsOperationCancelled)
                    return result;

                ListItemCollection items;
                try
                {
                    _NotifyProgress(packet, NlsKey.CollectingItems);
                    items = spObjects.AllItemsInFolder;
                }
                catch (Exception ex)
                {
                    return new SpNodeResult(packet.Id, ex);
                }

                if (packet.IsOperationCancelled)
                    return result;

                var localBaseFolder = packet.ActionInfo.ToLocation;
                var files = new List<ListItem>();
                var errors = new List<Exception>();
                
                var localContainerFolder = Path.Combine(localBaseFolder, packet.Name);
                localContainerFolder.EnsureFolder();

                // All folders are created before any file is saved, so each file's local directory
                // already exists in the second pass.
                foreach (var item in items)
                {
                    if (packet.IsOperationCancelled)
                        break;
                    _PrepareLocalFoldersAndCollectFiles(packet, item, parentFolderUrl, localBaseFolder, files, errors);
                }

                foreach (var file in files)
                {
                    if (packet.IsOperationCancelled)
                        break;
                    _ExportDocument(packet, file, parentFolderUrl, localBaseFolder, errors);
                }

                return errors.IsEmpty() ? result : new SpNodeResult(packet.Id, new AggregateException(errors));
            }
        }

        /// <summary>
        /// Downloads the document and writes it to the packet's local path. Removed nodes and fetch
        /// errors are returned before anything touches the disk.
        /// </summary>
        public SpNodeResult ExportDocument(ListItemPacket packet)
        {
            using (var context = _ClientContext)
            {
                var spObjects = new SpFSObjects(context, packet);
                var node = _FetchNode(packet, context, spObjects, null);
                if (node.Removed)
                    return node;
                var content = _FetchContent(context, packet, spObjects.File, node);
                if (content.HasError)
                    return content;
                return _SaveContentToLocalFile(packet, content);
            }
        }

        /// <summary>
        /// Re-reads the node and returns it with an error when the active user does not hold the
        /// lock. It also fails when the packet has an edit cache whose key no longer matches the
        /// server copy. A removed node, or one that is not an SpNode, passes through unchanged.
        /// </summary>
        private SpNodeResult _CheckServerCopyConsistency(ClientContext context, ListItemPacket packet, SpFSObjects spObjects)
        {
            var res = _FetchNode(packet, context, spObjects, null);
            if (res.Removed)
                return res;

            var xNode = res.Node as SpNode;
            if (xNode != null)
            {
                var msg = fL10NService.Emplace(NlsKey.ServerCopyErrorOut, xNode.Name);
                // && binds tighter than ||, so the key check applies only when an edit cache
                // exists.
                if  (!xNode.HasMyLock || packet.HasCacheForEdit && !xNode.MatchByKey(packet.CacheKeyForEdit))
                    return new SpNodeResult(xNode, new Exception(msg));
            }
            return res;
        }

		/// <summary>
		/// Loads the file's URL, list item and parent list data, then downloads its content. Any
		/// failure returns the existing node with the exception instead of throwing.
		/// </summary>
		private SpNodeResult _FetchContent(ClientContext context, ListItemPacket packet, Microsoft.SharePoint.Client.File file, SpNodeResult nodeResult)
		{
            try
            {
                _NotifyProgress(packet, NlsKey.LoadingContent);
                context.LoadAndExecute(file,
                    f => f.ServerRelativeUrl,
                    f => f.ListItemAllFields,
                    f => f.ListItemAllFields.ParentList.Id,
                    f => f.ListItemAllFields.ParentList.ParentWeb.Id,
                    f => f.ListItemAllFields.ParentList.EnableVersioning,
                    f => f.ListItemAllFields.ParentList.EnableMinorVersions);
                return _FetchData(context, packet, file, nodeResult);
            }
            catch (Exception ex)
            {
                return new SpNodeResult(nodeResult.Node, ex);
            }
		}

		/// <summary>
		/// List-item counterpart of the resource download; it does not copy a web URL into the
		/// result.
		/// </summary>
		private static SpNodeResult _FetchData(ClientContext context, ListItemPacket packet, Microsoft.SharePoint.Client.File @file, SpNodeResult nodeResult)
		{
			using (var info = Microsoft.SharePoint.Client.File.OpenBinaryDirect(context, @file.ServerRelativeUrl))
			{
				var content = _CreateSpContent(packet, file, nodeResult, info);
				return new SpNodeResult(nodeResult.Node)
				{
					Content = content
				};
			}
		}

		private static SpContent _CreateSpContent(ListItemPacket packet, Microsoft.SharePoint.Client.File @file, SpNodeResult nodeResult, FileInformation info)
		{
			var node = (SpNode) nodeResult.Node;
			return new SpContent
			{
				Node = nodeResult.Node,
				Id = node.Id,
				Path = file.GuidPath(),
				VersionMode = file.QueryVersionMode(),
				RelativeWebUrl = packet.RelativeWebUrl,
				LockStatus = node.LockStatus,
				Data = info.Stream.ReadAll()
			};
		}

		/// <summary>
		/// Same upload as the resource variant, but errors are keyed by the packet id.
		/// </summary>
		private static SpNodeResult _UploadData(ClientContext context, ListItemPacket packet, Microsoft.SharePoint.Client.File file)
        {
            using(var fs = new FileStream(packet.LocalFilePath, FileMode.Open, FileAccess.Read))
            {
                try
                {
                    Microsoft.SharePoint.Client.File.SaveBinaryDirect(context, file.ServerRelativeUrl, fs, true);
                    return null;
                }
                catch (Exception ex)
                {
                    return new SpNodeResult(packet.Id, ex);
                }
            }
        }

        /// <summary>
        /// Loads the target folder's URL, and on servers not flagged as SP2010 also its parent web.
        /// Folder errors come before file errors in the returned sequence.
        /// </summary>
        private IEnumerable<Exception> _Import(ClientContext context, Folder targetFolder, ITransferInfo info, ListItemPacket packet)
        {
            if (fConfig.IsSP2010Server)
                context.LoadAndExecute(targetFolder, f => f.ServerRelativeUrl);
            else
                context.LoadAndExecute(targetFolder,
                    f => f.ServerRelativeUrl,
                    f => f.ListItemAllFields.ParentList.ParentWeb);
            // Folders are created first so uploaded files land in existing paths.
            var folderErrors = _EnsureSubFolders(info.FolderItems, targetFolder, packet);
            var fileErrors = _UploadFiles(info.FileItems, targetFolder, packet);
            return folderErrors.Concat(fileErrors);
        }

        /// <summary>
        /// Creates each source folder path under the target, notifying progress per folder, and
        /// collects failures without stopping. Cancellation ends the loop early with the errors
        /// gathered so far.
        /// </summary>
        private IEnumerable<Exception> _EnsureSubFolders(IEnumerable<PathItem> sourceFolders, Folder targetFolder, ListItemPacket packet)
        {
            var errors = new List<Exception>();
            foreach (var sourceFolder in sourceFolders)
            {
                try
                {
                    if (packet.IsOperationCancelled)
                        break;
                    var msg = fL10NService.Emplace(NlsKey.CreatingFolderItem, sourceFolder.AbsolutePath);
                    packet.NotifyProgress(msg);
                    _CreateFolder(sourceFolder.RelativePath, targetFolder);
                }
                catch (Exception ex)
                {
                    errors.Add(ex);
                }
            }
            return errors;
        }

        /// <summary>
        /// Splits a backslash path and chains Folders.Add, so "A\B\C" queues A under the target, B
        /// under A and C under B. A single round trip then sends them all.
        /// </summary>
        private static void _CreateFolder(string sourceFolder, Folder targetFolder)
        {
            var parts = sourceFolder.Split('\\');
            var result = parts.Aggregate(targetFolder, (current, name) => current.Folders.Add(name));
            targetFolder.Context.LoadAndExecute(result);
        }

        /// <summary>
        /// Uploads each file in turn and records failures. Cancellation stops before the next file,
        /// and already uploaded files stay.
        /// </summary>
        private IEnumerable<Exception> _UploadFiles(IEnumerable<IFileTransferItem> sourceFiles, Folder targetFolder, ListItemPacket packet)
        {
            var errors = new List<Exception>();
            foreach (var sourceFile in sourceFiles)
            {
                if (packet.IsOperationCancelled)
                    break;

                try
                {
                    _ImportFile(targetFolder, packet, sourceFile);
                }
                catch (Exception ex)
                {
                    errors.Add(ex);
                }
            }
            return errors;
        }

        /// <summary>
        /// Builds the server target by joining the folder URL and the relative location with
        /// slashes; "/sites/a/Docs" and "Sub\x.docx" give "/sites/a/Docs/Sub/x.docx". It uploads,
        /// then checks in. Any failure is rethrown carrying the target path.
        /// </summary>
        private void _ImportFile(Folder targetFolder, ListItemPacket packet, IFileTransferItem sourceFile)
        {
            var url = targetFolder.ServerRelativeUrl;
            var toLocation = url + "/" + sourceFile.ToRelativeLocation.Replace('\\','/');
            try
            {
                _NotifyStartFileImport(packet, sourceFile);
                _UploadFile(targetFolder, sourceFile.FromContentLocation, toLocation);
                _CheckInFile(targetFolder, toLocation, packet.VersionMode);
            }
            catch (Exception ex)
            {
                throw _CreateFileImportError(ex, toLocation);
            }
        }

        private void _NotifyStartFileImport(ListItemPacket packet, IFileTransferItem sourceFile)
        {
            var msg = fL10NService.Emplace(NlsKey.ImportingFile, sourceFile.FromLocation);
            packet.NotifyProgress(msg);
        }
        
        /// <summary>
        /// Upload with overwrite off, so an existing server file with the same URL makes this
        /// import item fail.
        /// </summary>
        private static void _UploadFile(Folder targetFolder, string contentFilePath, string toLocation)
        {
            using(var fs = new FileStream(contentFilePath, FileMode.Open, FileAccess.Read))
            {
                File.SaveBinaryDirect(targetFolder.ClientContext(), toLocation, fs, false);
            }
        }

        /// <summary>
        /// With VersionMode.None the uploaded file is left as is; otherwise it is checked in with
        /// an empty comment and the mapped check-in type.
        /// </summary>
        private static void _CheckInFile(Folder targetFolder, string fileLocation, VersionMode versionMode)
        {
            if (versionMode == VersionMode.None)
                return;

            var context = targetFolder.Context;
            var web = targetFolder.ListItemAllFields.ParentList.ParentWeb;
            var file = web.GetFileByServerRelativeUrl(fileLocation);
            file.CheckIn(String.Empty, versionMode.ToCheckinType());
            context.LoadAndExecute(file);
        }

        /// <summary>
        /// Adds a message such as "Access denied - /sites/a/Docs/x.docx" to the exception's data
        /// and returns the same instance. Data.Add throws if that key is already present.
        /// </summary>
        private static Exception _CreateFileImportError(Exception ex, string toLocation)
        {
            var msg = String.Join(" - " , ex.Message, toLocation);
            ex.Data.Add(ErrorDataKey.Message, msg);
            return ex;
        }

        /// <summary>
        /// Writes the downloaded bytes to the local path, then clears Content so the result carries
        /// only the node.
        /// </summary>
        private SpNodeResult _SaveContentToLocalFile(ListItemPacket packet, SpNodeResult result)
        {
            try
            {
                _NotifyProgress(packet, NlsKey.SavingContent);
                packet.ToLocalPath.SaveAsFile(result.Content.Data);
                result.Content = null;
                return result;
            }
            catch (Exception ex)
            {
                return new SpNodeResult(result.Node, ex);
            }
        }

        /// <summary>
        /// Folder items get their local directory created right away, and failures are collected.
        /// File items are set aside for the download pass. Items of any other type are ignored.
        /// </summary>
        private void _PrepareLocalFoldersAndCollectFiles(ListItemPacket packet, ListItem item, string baseFolder, string localBaseFolder, ICollection<ListItem> files, ICollection<Exception> errors)
        {
            switch ((FileSystemObjectType)Enum.Parse(typeof(FileSystemObjectType), item.FileSystemObjectType.ToString()))
            {
                case FileSystemObjectType.Folder:
                    try
                    {
                        // FileRef holds the item's server-relative URL, which is rebased onto the
                        // local base folder.
                        var sourceFolder = (string)item.FieldValues["FileRef"];
                        var msg = fL10NService.Emplace(NlsKey.CreatingFolderItem, sourceFolder);
                        packet.NotifyProgress(msg);
                        sourceFolder.RebaseToLocalPath(baseFolder, localBaseFolder).EnsureFolder();
                    }
                    catch (Exception ex)
                    {
                        errors.Add(ex);
                    }
                    break;
                case FileSystemObjectType.File:
                    files.Add(item);
                    break;
            }
        }

        /// <summary>
        /// Downloads one file item by its FileRef and saves it at the rebased local path. Failures
        /// are added to the shared error list so the export continues.
        /// </summary>
        private void _ExportDocument(ListItemPacket packet, ListItem file, string baseFolder, string localBaseFolder, ICollection<Exception> errors)
        {
            try
            {
                var context = file.ClientContext();
                var relativeFileLocation = (string) file.FieldValues["FileRef"];

                using (var info = Microsoft.SharePoint.Client.File.OpenBinaryDirect(context, relativeFileLocation))
                {
                    var msg = fL10NService.Emplace(NlsKey.SavingContent, relativeFileLocation);
                    packet.NotifyProgress(msg);
                    var localFile = relativeFileLocation.RebaseToLocalPath(baseFolder, localBaseFolder);
                    localFile.SaveAsFile(info.Stream.ReadAll());
                }
            }
            catch (Exception ex)
            {
                errors.Add(ex);
            }
        }

        /// <summary>
        /// A null action makes _ExecuteSpAction do nothing, so this only re-reads the node. The
        /// cast picks the file overload of _DoSpAction.
        /// </summary>
        public SpNodeResult RefreshDocument(ListItemPacket packet)
        {
            return _DoSpAction(packet, (Action<ClientContext, ListItemPacket, Microsoft.SharePoint.Client.File>) null); 
        }

        public SpNodeResult Checkout(ListItemPacket packet)
        {
            return _DoSpAction(packet, _Checkout);
        }

        /// <summary>
        /// A local path means content must be uploaded, so that case goes through CheckinContent.
        /// Retaining the lock runs check-in then checkout, stopping at the first failure. Otherwise
        /// only the check-in runs.
        /// </summary>
        public SpNodeResult Checkin(ListItemPacket packet)
        {
            if (packet.HasLocalFilePath)
                return CheckinContent(packet);
            if (packet.ActionInfo.RetainLockRequested)
                return _DoSpActions(packet, new Action<ClientContext, ListItemPacket, Microsoft.SharePoint.Client.File>[] { _Checkin, _Checkout });
            return _DoSpAction(packet, _Checkin);
        }

        public SpNodeResult CancelCheckout(ListItemPacket packet)
        {
            return _DoSpAction(packet, _CancelCheckout);
        }

        public SpNodeResult Publish(ListItemPacket packet)
        {
            return _DoSpAction(packet, _Publish);
        }

        public SpNodeResult Unpublish(ListItemPacket packet)
        {
            return _DoSpAction(packet, _Unpublish);
        }

        public SpNodeResult RenameDocument(ListItemPacket packet)
        {
            return _DoSpAction(packet, _RenameDocument);
        }

        /// <summary>
        /// Resolves the file from the source web and the packet's path, moves it, and returns the
        /// node at its new location. On success RelatedResult marks the old id removed so the
        /// caller can drop its stale entry.
        /// </summary>
        public SpNodeResult MoveDocument(ListItemPacket packet)
        {
            using (var context = _ClientContext)
            {
                var file = _QueryFileFromPacket(packet, context);
                var result = _MoveDocument(context, packet, file);
                if (!result.HasError)
                    result.RelatedResult = new SpNodeResult(packet.Id).MarkRemoved();
                return result;
            }
        }

        /// <summary>
        /// Copies within the same web or across webs, depending on the action info, and returns the
        /// node of the new copy.
        /// </summary>
        public SpNodeResult CopyDocument(ListItemPacket packet)
        {
            using (var context = _ClientContext)
            {
                var file = _QueryFileFromPacket(packet, context);
                return _CopyDocument(context, packet, file);
            }
        }

        /// <summary>
        /// A successful delete returns a removed marker. On failure the node is re-read and
        /// returned with the exception; it is still marked removed if the item is gone.
        /// </summary>
        public SpNodeResult DeleteDocument(ListItemPacket packet)
        {
            using (var context = _ClientContext)
            {
                var spObjects = new SpFSObjects(context, packet);
                try
                {
                    _DeleteDocument(context, packet, spObjects.File);
                    return new SpNodeResult(packet.Id).MarkRemoved();
                }
                catch (Exception ex)
                {
                    return _FetchNode(packet, context, spObjects, ex);
                }
            }
        }

		/// <summary>
		/// No node exists when creation fails, so the error result is keyed by the absolute URL the
		/// new file would have had.
		/// </summary>
		public SpNodeResult CreateDocument(ListItemPacket packet)
		{
			using(var context = _ClientContext)
			{
				try
				{
					return _CreateDocument(context, packet);
				}
				catch (Exception error)
				{
					return _HandleCreationFailure(packet, error);
				}
			}
		}

	    /// <summary>
	    /// Uploads a new document from a local file and, on success, returns its node with content.
	    /// </summary>
	    public SpNodeResult UploadDocument(ListItemPacket packet)
	    {
			using(var context = _ClientContext)
			{
				try
				{
					return _UploadDocument(context, packet);
				}
				catch (Exception error)
				{
					return _HandleCreationFailure(packet, error);
				}
			}
		}

        /// <summary>
        /// Any failure is reported as a removed result keyed by the packet id.
        /// </summary>
        public SpNodeResult FetchProperties(ListItemPacket packet)
        {
            using(var context = _ClientContext)
            {
                try
				{
                    return _FetchProperties(context, packet);
                }
                catch(Exception ex)
                {
                    return new SpNodeResult(packet.Id, ex).MarkRemoved();
                }
            }
        }

        public SpNodeResult EditProperties(ListItemPacket packet)
        {
            using(var context = _ClientContext)
            {
                try
                {
                    return _EditProperties(context, packet);
                }
                catch(Exception ex)
                {
                    return new SpNodeResult(packet.Id, ex).MarkRemoved();
                }
            }
        }

        /// <summary>
        /// The delegates below each queue one file operation and send it through _ExecuteAndNotify;
        /// they throw on failure, and the _DoSpAction callers catch that.
        /// </summary>
        private void _Checkout(ClientContext context, ListItemPacket packet, Microsoft.SharePoint.Client.File file)
        {
            file.CheckOut();
            _ExecuteAndNotify(packet, file, NlsKey.CheckOutDone);
        }

        private void _Checkin(ClientContext context, ListItemPacket packet, Microsoft.SharePoint.Client.File file)
        {
            var actionInfo = packet.ActionInfo;
            file.CheckIn(actionInfo.Comment, actionInfo.VersionMode.ToCheckinType());
            _ExecuteAndNotify(packet, file, NlsKey.CheckInDone);
        }

        private void _CancelCheckout(ClientContext context, ListItemPacket packet, Microsoft.SharePoint.Client.File file)
        {
            file.UndoCheckOut();
            _ExecuteAndNotify(packet, file, NlsKey.CancelCheckOutDone);
        }

        private void _Publish(ClientContext context, ListItemPacket packet, Microsoft.SharePoint.Client.File file)
        {
            file.Publish(packet.ActionInfo.Comment);
            _ExecuteAndNotify(packet, file, NlsKey.PublishDone);
        }

        private void _Unpublish(ClientContext context, ListItemPacket packet, Microsoft.SharePoint.Client.File file)
        {
            file.UnPublish(packet.ActionInfo.Comment);
            _ExecuteAndNotify(packet, file, NlsKey.UnpublishDone);
        }

        /// <summary>
        /// Loads the file and checks it out first when no checkout exists. It computes the new URL
        /// by replacing the file name with ModifiedName, or keeps the current URL when none is
        /// given. The target is stored back into ToLocation before the move.
        /// </summary>
        private void _RenameDocument(ClientContext context, ListItemPacket packet, Microsoft.SharePoint.Client.File file)
        {
            var actionInfo = packet.ActionInfo;
            var newFileName = actionInfo.ModifiedName;
            context.LoadAndExecute(file);
            if (file.CheckOutType == CheckOutType.None)
                _Checkout(context, packet, file);

            actionInfo.ToLocation = String.IsNullOrEmpty(newFileName) ? file.ServerRelativeUrl : file.ServerRelativeUrl.Replace(file.Name, newFileName);
            file.MoveTo(packet.ActionInfo.ToLocation, MoveOperations.None);
            _ExecuteAndNotify(packet, file, NlsKey.RenameDone);
        }

        /// <summary>
        /// Computes the target location and message, loading the file on the way, then moves
        /// without overwrite options. It returns the node read from the destination web. Any
        /// failure returns an error keyed by the source id.
        /// </summary>
        private SpNodeResult _MoveDocument(ClientContext context, ListItemPacket packet, Microsoft.SharePoint.Client.File file)
        {
            try
            {
                var toInfo = _ToFileLocation(packet, file, NlsKey.MoveDone);
                file.MoveTo(toInfo.Location, MoveOperations.None);
                _ExecuteAndNotify(packet, file, toInfo.Message);
                return _FetchNodeByLocation(context, packet.ActionInfo.ToWebLocation, toInfo.Location);
            }
            catch (Exception ex)
            {
               return new SpNodeResult(packet.Id, ex);
            }
        }

        private SpNodeResult _CopyDocument(ClientContext context, ListItemPacket packet, Microsoft.SharePoint.Client.File file)
        {
            try
            {
                // Same-web copies use the server copy call; other copies download the bytes and
                // add them as a new file in the target folder.
                var fileLocation = packet.ActionInfo.FromSameWeb ? _CopyDocumentSameWeb(packet, file) : _CopyDocumentDiffWeb(context, packet, file);
                return _FetchNodeByLocation(context, packet.ActionInfo.ToWebLocation, fileLocation);
            }
            catch (Exception ex)
            {
               return new SpNodeResult(packet.Id, ex);
            }
        }
        
        /// <summary>
        /// Any mode other than PermanentDelete sends the file to the recycle bin. The request is
        /// sent before the progress message.
        /// </summary>
        private void _DeleteDocument(ClientContext context, ListItemPacket packet, Microsoft.SharePoint.Client.File file)
        {
            var mode = packet.GetValue<RemoveMode>("RemoveMode");
            if (mode == RemoveMode.PermanentDelete)
                file.DeleteObject();
            else // Recycle
                file.Recycle();
            context.ExecuteQuery();
            var msg = fL10NService.Emplace(NlsKey.RemoveDone, packet.Name);
            packet.NotifyProgress(msg);
        }

        /// <summary>
        /// Creates the document by downloading the template and adding its bytes to the target
        /// folder, which works across webs. It then reads the new file back as a node.
        /// </summary>
        private SpNodeResult _CreateDocument(ClientContext context, ListItemPacket packet)
        {
            var actionInfo = packet.ActionInfo;
            _CreateDocumentFromTemplateDiffWeb(packet, context, actionInfo);
            var sp = _FetchCreatedFileInfo(packet, context, actionInfo);
            return sp.Item1;
        }

	    /// <summary>
	    /// Creates the file from a local file, reads it back, then downloads its content so the
	    /// caller gets node and bytes together.
	    /// </summary>
	    private SpNodeResult _UploadDocument(ClientContext context, ListItemPacket packet)
	    {
			var actionInfo = packet.ActionInfo;
			_UploadDocumentFromLocal(packet, context, actionInfo);
			var sp = _FetchCreatedFileInfo(packet, context, actionInfo);
		    return _FetchContent(context, packet, sp.Item2, sp.Item1);
		}

        /// <summary>
        /// Reads the list item of the file that LoadFile loaded. It takes the list id from the
        /// packet when present, else creates one from the item's parent list. FieldValues are the
        /// node's field data.
        /// </summary>
        private SpNodeResult _FetchProperties(ClientContext context, ListItemPacket packet)
        {
            var spObjects = new SpFSObjects(context, packet);
            spObjects.LoadFile();
            var file = spObjects.File;
            var listId = packet.ListId ?? fSpFactory.CreateId(file.ListItemAllFields.ParentList);
            var spListItem = file.ListItemAllFields;
            var node = fSpFactory.CreateSpListItem(spListItem, null, _ToLockStatus);
            var fieldValues = ((ISpItem) node).Data;
            return new SpNodeResult(node){ ListId = listId, FieldValues = fieldValues };
        }

        /// <summary>
        /// Updates the file's properties, then re-reads them through _FetchProperties, which builds
        /// its own SpFSObjects in the same context.
        /// </summary>
        private SpNodeResult _EditProperties(ClientContext context, ListItemPacket packet)
        {
            var spObjects = new SpFSObjects(context, packet);
            spObjects.LoadFile();
            _UpdateFileProperties(spObjects.File, packet.ActionInfo.KeyValues);
            return _FetchProperties(context, packet);
        }
        
        private void _CreateDocumentFromTemplateSameWeb(ListItemPacket packet, ClientContext context, SpActionInfo actionInfo)
        {
            var template = _FindTemplate(context, actionInfo);
            var newFilePath = _NewFilePath(actionInfo);
            template.CopyTo(newFilePath, false);
            context.LoadAndExecute(template);
            _NotifyDocumentCreated(packet, actionInfo);
        }

        private void _CreateDocumentFromTemplateDiffWeb(ListItemPacket packet, ClientContext context, SpActionInfo actionInfo)
        {
            var creationInformation = _MakeCreationInfoFromRemoteTemplate(context, actionInfo);
            _CopyFileDiffSite(context, actionInfo, creationInformation);
            _NotifyDocumentCreated(packet, actionInfo);
        }

        /// <summary>
        /// Downloads the template at FromLocation into memory and targets the absolute URL of
        /// ToLocation joined with NewName.
        /// </summary>
        private FileCreationInformation _MakeCreationInfoFromRemoteTemplate(ClientContext context, SpActionInfo actionInfo)
        {
            var info = new FileCreationInformation{ Url = ToAbsoluteUrl(_NewFilePath(actionInfo)) };
            using (var f = Microsoft.SharePoint.Client.File.OpenBinaryDirect(context, actionInfo.FromLocation))
            {
                info.Content = f.Stream.ReadAll();
            }
            return info;
        }

        private void _UploadDocumentFromLocal(ListItemPacket packet, ClientContext context, SpActionInfo actionInfo)
        {
			var creationInformation = _MakeCreationInfoFromLocalTemplate(actionInfo);
			_CopyFileDiffSite(context, actionInfo, creationInformation);
            _NotifyDocumentCreated(packet, actionInfo);
        }

		/// <summary>
		/// Reads the whole local file into memory; unlike the remote template, the target URL stays
		/// server-relative.
		/// </summary>
		private static FileCreationInformation _MakeCreationInfoFromLocalTemplate(SpActionInfo actionInfo)
		{
			return new FileCreationInformation
			{
				Content = System.IO.File.ReadAllBytes(actionInfo.FromLocation),
				Url = _NewFilePath(actionInfo)
			};
		}
		
        /// <summary>
        /// Adds the bytes to the folder at ToLocation in the target web. Overwrite is left at its
        /// default of false, so an existing name fails; the copy routines rely on that failure to
        /// retry under a unique name.
        /// </summary>
        private static void _CopyFileDiffSite(ClientContext context, SpActionInfo actionInfo, FileCreationInformation info)
        {
            var web = context.Site.OpenWeb(actionInfo.ToWebLocation);
            var folder = web.GetFolderByServerRelativeUrl(actionInfo.ToLocation);
            folder.Files.Add(info);
            context.LoadAndExecute(folder);
        }

        /// <summary>
        /// Tries the plain target name first. Any failure triggers one retry with a timestamped
        /// name, and a second failure propagates.
        /// </summary>
        private string _CopyDocumentSameWeb(ListItemPacket packet, Microsoft.SharePoint.Client.File file)
        {
            var info = _ToFileLocation(packet, file, NlsKey.CopyDone);
            try
            {
                return _CopyDocumentSameWebImpl(packet, file, info);
            }
            catch (Exception)
            {
                info = _ToUniqueFileLocation(packet, file, NlsKey.CopyDone);
                return _CopyDocumentSameWebImpl(packet, file, info);
            }
        }

        /// <summary>
        /// toInfo is the anonymous Location/Message object from _ToFileLocation, read through
        /// dynamic binding.
        /// </summary>
        private string _CopyDocumentSameWebImpl(ListItemPacket packet, Microsoft.SharePoint.Client.File file, dynamic toInfo)
        {
            file.CopyTo(toInfo.Location, packet.ActionInfo.OverWritable);
            _ExecuteAndNotify(packet, file, toInfo.Message);
            return toInfo.Location;
        }

        /// <summary>
        /// Copies by download and add, with the same retry under a timestamped name. It then checks
        /// in the copy at whichever location succeeded.
        /// </summary>
        private string _CopyDocumentDiffWeb(ClientContext context, ListItemPacket packet, Microsoft.SharePoint.Client.File file)
        {
            var info = _ToFileLocation(packet, file, NlsKey.CopyDone);
            string location;
            try
            {
                location = _CopyDocumentDiffWebImpl(context, packet, file, info);
            }
            catch (Exception)
            {
                info = _ToUniqueFileLocation(packet, file, NlsKey.CopyDone);
                location = _CopyDocumentDiffWebImpl(context, packet, file, info);
            }
            _CheckinCopiedDocument(context, packet, info);
            return location;
        }

        /// <summary>
        /// The progress message is sent after executing on the source file, after the copy has
        /// already been added in the target web.
        /// </summary>
        private string _CopyDocumentDiffWebImpl(ClientContext context, ListItemPacket packet, Microsoft.SharePoint.Client.File file, dynamic toInfo)
        {
            var creationInformation = _MakeCreationInfoFromRemoteDocument(context, file, toInfo);
            _CopyFileDiffSite(context, packet.ActionInfo, creationInformation);
            _ExecuteAndNotify(packet, file, toInfo.Message);
            return toInfo.Location;
        }

        /// <summary>
        /// Checks in the new copy as a major version with an empty comment.
        /// </summary>
        private void _CheckinCopiedDocument(ClientContext context, ListItemPacket packet, dynamic toInfo)
        {
            var web = context.Site.OpenWeb(packet.ActionInfo.ToWebLocation);
            var copiedFile = web.GetFileByServerRelativeUrl(toInfo.Location);
            copiedFile.CheckIn(String.Empty, CheckinType.MajorCheckIn);
            _ExecuteAndNotify(packet, copiedFile, NlsKey.CheckInDone);
        }

        /// <summary>
        /// Targets the absolute form of the chosen location and holds the source file's entire
        /// content in memory.
        /// </summary>
        private FileCreationInformation _MakeCreationInfoFromRemoteDocument(ClientContext context, Microsoft.SharePoint.Client.File file, dynamic toInfo)
        {
            var creationInformation = new FileCreationInformation
            {
                Url = ToAbsoluteUrl(toInfo.Location)
            };
            using (var fileInformation = Microsoft.SharePoint.Client.File.OpenBinaryDirect(context, file.ServerRelativeUrl))
            {
                creationInformation.Content = fileInformation.Stream.ReadAll();
            }
            return creationInformation;
        }
        
        private void _NotifyDocumentCreated(ListItemPacket packet, SpActionInfo actionInfo)
        {
            var msg = fL10NService.Emplace(NlsKey.DocumentCreated, actionInfo.NewName);
            packet.NotifyProgress(msg);
        }

        /// <summary>
        /// Reads back the file just created at ToLocation/NewName in the target web and builds its
        /// node. The file is returned as well so _UploadDocument can download its content.
        /// </summary>
        private Tuple<SpNodeResult, Microsoft.SharePoint.Client.File> _FetchCreatedFileInfo(ListItemPacket packet, ClientContext context, SpActionInfo actionInfo)
        {
            var web = context.Site.OpenWeb(actionInfo.ToWebLocation);
            var file = web.GetFileByServerRelativeUrl(_NewFilePath(actionInfo));
            context.Load(file, f => f.ListItemAllFields);
            context.ExecuteQuery();
            var msg = fL10NService.Emplace(NlsKey.CollectingItems, actionInfo.NewName);
            packet.NotifyProgress(msg);
            var node = fSpFactory.CreateSpListItem(file.ListItemAllFields, null, _ToLockStatus);
            return new Tuple<SpNodeResult, Microsoft.SharePoint.Client.File>(new SpNodeResult(node), file);
        }

        private static Microsoft.SharePoint.Client.File _FindTemplate(ClientContext context, SpActionInfo actionInfo)
        {
            var web = context.Site.OpenWeb(actionInfo.FromWebLocation);
            return web.GetFileByServerRelativeUrl(actionInfo.FromLocation);
        }
        
        /// <summary>
        /// Joins folder and name with "/"; "/sites/a/Docs" and "new.docx" give
        /// "/sites/a/Docs/new.docx".
        /// </summary>
        private static string _NewFilePath(SpActionInfo actionInfo)
        {
            var toUrl = actionInfo.ToLocation;
            var newName = actionInfo.NewName;
            return String.Join("/", toUrl, newName);
        }

	    private SpNodeResult _HandleCreationFailure(ListItemPacket packet, Exception ex)
	    {
		    var actionInfo = packet.ActionInfo;
			var toUrl = this.ToAbsoluteUrl(_NewFilePath(actionInfo));
			var location = new SpLocator(toUrl);
			return new SpNodeResult(location, ex);
		}

        /// <summary>
        /// Checks the file out when it has no checkout, reloading its list item after, then writes
        /// the properties. The file is left checked out.
        /// </summary>
        private static void _UpdateFileProperties(Microsoft.SharePoint.Client.File file, IEnumerable<KeyValuePair<string, object>> properties)
		{
            if (file.CheckOutType == CheckOutType.None)
            {
                file.CheckOut();
                file.Context.LoadAndExecute(file, f => f.ListItemAllFields);
            }
            _UpdateListItemProperties(file.ListItemAllFields, properties);
        }

        private static void _UpdateListItemProperties(ListItem listItem, IEnumerable<KeyValuePair<string, object>> properties)
        {
            var context = listItem.Context;
            // Keys not present in the item's field values are dropped; {Title:"X", Foo:1} on an
            // item without Foo writes only Title. Null values are stored as empty strings, and one
            // update sends all changes.
            var effectiveProps = properties.Where(p => listItem.FieldValues.ContainsKey(p.Key)).ToArray();
            foreach (var p in effectiveProps)
            {
                listItem[p.Key] = p.Value ?? String.Empty;
            }
            context.UpdateAndExecute(listItem);
        }

        /// <summary>
        /// Runs the actions in order on one shared set of resolved objects and stops at the first
        /// exception. The node is always re-read, and that exception is attached to the result.
        /// </summary>
        public SpNodeResult _DoSpActions(ListItemPacket packet, IEnumerable<Action<ClientContext, ListItemPacket, Microsoft.SharePoint.Client.File>> actionFuncs)
        {
            using(var context = _ClientContext)
            {
                var spObjects = new SpFSObjects(context, packet);
                Exception ex = null;
                foreach(var m in actionFuncs)
                {
                    ex = _ExecuteSpAction(packet, context, m, spObjects);
                    if (ex != null)
                        break;
                }
                return _FetchNode(packet, context, spObjects, ex);
            }
        }

        public SpNodeResult _DoSpAction(ListItemPacket packet, Action<ClientContext, ListItemPacket, Microsoft.SharePoint.Client.File> actionFunc)
        {
            using (var context = _ClientContext)
            {
                return _DoSpActionImpl(context, packet, actionFunc);
            }
        }

        /// <summary>
        /// Resolves objects, runs the action and re-reads the node in the caller's context, so
        /// CheckinContent can reuse its open context.
        /// </summary>
        private SpNodeResult _DoSpActionImpl(ClientContext context, ListItemPacket packet, Action<ClientContext, ListItemPacket, Microsoft.SharePoint.Client.File> actionFunc)
        {
            var spObjects = new SpFSObjects(context, packet);
            var ex = _ExecuteSpAction(packet, context, actionFunc, spObjects);
            return _FetchNode(packet, context, spObjects, ex);
        }

        /// <summary>
        /// Converts an action failure into a return value so the node can still be re-read. A null
        /// action counts as success.
        /// </summary>
        private static Exception _ExecuteSpAction(ListItemPacket packet, ClientContext context, Action<ClientContext, ListItemPacket, Microsoft.SharePoint.Client.File> actionFunc, SpFSObjects spObjects)
        {
            try
            {
                actionFunc?.Invoke(context, packet, spObjects.File);
                return null;
            }
            catch (Exception ex)
            {
                return ex;
            }
        }

        private void _ExecuteAndNotify(ListItemPacket packet, Microsoft.SharePoint.Client.File file, NlsKey nlsKey)
        {
            var context = file.Context;
			context.LoadAndExecute(file);
            _NotifyProgress(packet, nlsKey);
        }

        /// <summary>
        /// Used when the message was built beforehand, as with move and copy targets.
        /// </summary>
        private static void _ExecuteAndNotify(ListItemPacket packet, Microsoft.SharePoint.Client.File file, string message)
        {
            var context = file.Context;
            context.LoadAndExecute(file);
            packet.NotifyProgress(message);
        }

        /// <summary>
        /// Loads the file so its Name is available for the target name.
        /// </summary>
        private dynamic _ToFileLocation(ListItemPacket packet, Microsoft.SharePoint.Client.File file, NlsKey nlsKey)
        {
            var context = file.Context;
            context.LoadAndExecute(file);
            var fileName = _QueryTargetFileName(packet, file);
            return _ToFileLocation(packet, fileName, nlsKey);
        }

        /// <summary>
        /// Skips reloading because it runs only after _ToFileLocation has loaded the file. The name
        /// gets a timestamp to avoid the collision that made the first attempt fail.
        /// </summary>
        private dynamic _ToUniqueFileLocation(ListItemPacket packet, Microsoft.SharePoint.Client.File file, NlsKey nlsKey)
        {
            var fileName = _QueryTargetFileName(packet, file);
            return _ToFileLocation(packet, fileName.TimestampfyFileName(), nlsKey);
        }
        
        /// <summary>
        /// Ensures a trailing slash on the folder, so "/sites/a/Docs" and "x.docx" give
        /// "/sites/a/Docs/x.docx". The message gets both the file name and the folder.
        /// </summary>
        private dynamic _ToFileLocation(ListItemPacket packet, string fileName, NlsKey nlsKey)
        {
            var toFolder = packet.ActionInfo.ToLocation.EnsureEndSlash();
            var location = toFolder + fileName;
            var msg = fL10NService.Emplace2(nlsKey, fileName, toFolder);
            return new { Location = location, Message = msg};
        }

        /// <summary>
        /// Uses NewName when given, else the current name. If the chosen name has no extension, the
        /// source file's extension is appended: "report.docx" with NewName "summary" gives
        /// "summary.docx", while "summary.pdf" stays as it is.
        /// </summary>
        private static string _QueryTargetFileName(ListItemPacket packet, Microsoft.SharePoint.Client.File file)
        {
            var fileExt = Path.GetExtension(file.Name);
            var newName = packet.ActionInfo.NewName;
            var fileName = String.IsNullOrEmpty(newName) ? file.Name : newName;
            if (String.IsNullOrEmpty(Path.GetExtension(fileName)))
                fileName += fileExt;
            return fileName;
        }

        /// <summary>
        /// A missing item yields a removed result carrying the action's exception. If the read
        /// itself fails, the result is marked removed with the read error, and the action's
        /// exception is not included.
        /// </summary>
        private SpNodeResult _FetchNode(ListItemPacket packet, ClientContext context, SpFSObjects spObjects, Exception ex)
        {
            try
            {
                var item = _FetchListItem(context, spObjects, packet);
                return item == null ? new SpNodeResult(packet.Id, ex).MarkRemoved() : new SpNodeResult(item, ex);
            }
            catch (Exception ex2)
            {
                return new SpNodeResult(packet.Id, ex2).MarkRemoved();
            }
        }

        /// <summary>
        /// Loads the name, URL, checkout data, check-in comment, list item and parent list details
        /// that CreateSpFile reads, in one round trip.
        /// </summary>
        private SpNodeResult _FetchNodeByLocation(ClientContext context, string webLocation, string fileLocation)
        {
            var web = context.Site.OpenWeb(webLocation);
            var file = web.GetFileByServerRelativeUrl(fileLocation);
            context.LoadAndExecute(file, 
                f => f.Name,
                f => f.ServerRelativeUrl,
                f => f.ListItemAllFields, 
                f => f.ListItemAllFields.ParentList,
                f => f.ListItemAllFields.ParentList.Id,
                f => f.ListItemAllFields.ParentList.Title,
                f => f.ListItemAllFields.ParentList.RootFolder.ServerRelativeUrl,
                f => f.ListItemAllFields.ParentList.ParentWeb.Id,
                f => f.ListItemAllFields.ParentList.EnableVersioning,
                f => f.ListItemAllFields.ParentList.EnableMinorVersions,
                f => f.CheckOutType,
                f => f.LockedByUser,
                f => f.CheckInComment);
            var node = fSpFactory.CreateSpFile(file, _ToLockStatus);
            return new SpNodeResult(node);
        }

        /// <summary>
        /// Not loaded here; MoveDocument and CopyDocument load it later when the target location is
        /// computed.
        /// </summary>
        private static Microsoft.SharePoint.Client.File _QueryFileFromPacket(ListItemPacket packet, ClientContext context)
        {
            var web = context.Site.OpenWeb(packet.ActionInfo.FromWebLocation);
            return web.GetFileByServerRelativeUrl(packet.Id.Path);
        }

        /// <summary>
        /// The method group matches only the Folder-typed action, so this uses the folder overload
        /// of _DoSpAction.
        /// </summary>
        public SpNodeResult CreateFolder(ListItemPacket packet)
        {
            return _DoSpAction(packet, _CreateFolder);
        }

        public SpNodeResult RenameFolder(ListItemPacket packet)
        {
            return _DoSpFolderItemAction(packet, _RenameFolder);
        }

        /// <summary>
        /// A successful delete returns a removed marker. On failure the item is re-read from its
        /// list; a missing item is reported as removed without the exception. A failure while
        /// resolving objects or re-reading also yields a removed result.
        /// </summary>
        public SpNodeResult DeleteFolder(ListItemPacket packet)
        {
            using (var context = _ClientContext)
            {
                try
                {
                    var spObjects = new SpFSObjects(context, packet);
                    try
                    {
                        _DeleteFolder(context, packet, spObjects.Folder);
                        return new SpNodeResult(packet.Id).MarkRemoved();
                    }
                    catch (Exception ex)
                    {
                        var item = _FetchListItem(context, spObjects.List, packet);
                        return item == null ? new SpNodeResult(packet.Id).MarkRemoved() : new SpNodeResult(item, ex);
                    }
                }
                catch (Exception ex2)
                {
                    return new SpNodeResult(packet.Id, ex2).MarkRemoved();
                }
            }
        }

        /// <summary>
        /// NewName may be a nested path: "A/B" creates A under the packet's folder and B inside it
        /// in one round trip.
        /// </summary>
        private void _CreateFolder(ClientContext context, ListItemPacket packet, Folder folder)
        {
            var fullRelativePath = packet.ActionInfo.NewName;
            var parts = fullRelativePath.Tokenize('/');
            var result = parts.Aggregate(folder, (current, token) => current.Folders.Add(token));
            context.LoadAndExecute(result);
            var msg = fL10NService.Emplace(NlsKey.DoneCreateFolder, fullRelativePath);
            packet.NotifyProgress(msg);
        }

        /// <summary>
        /// Sets both Title and FileLeafRef, so the displayed title and the folder's URL name change
        /// together.
        /// </summary>
        private void _RenameFolder(ClientContext context, ListItemPacket packet, ListItem folderItem)
        {
            var newName = packet.ActionInfo.ModifiedName;
            folderItem["Title"] = newName;
            folderItem["FileLeafRef"] = newName;
            folderItem.Update();
            context.LoadAndExecute(folderItem);
            var msg = fL10NService.Emplace(NlsKey.DoneRenameFolder, newName);
            packet.NotifyProgress(msg);
        }

        /// <summary>
        /// Any mode other than PermanentDelete recycles the folder; the load sends the request.
        /// </summary>
        private void _DeleteFolder(ClientContext context, ListItemPacket packet, Folder folder)
        {
            var mode = packet.GetValue<RemoveMode>("RemoveMode");
            if (mode == RemoveMode.PermanentDelete)
                folder.DeleteObject();
            else // Recycle
                folder.Recycle();
            context.LoadAndExecute(folder);
            var msg = fL10NService.Emplace(NlsKey.RemoveFolderDone, packet.RelativeUrl);
            packet.NotifyProgress(msg);
        }

        /// <summary>
        /// The action's exception is attached to the re-read item. Failure to resolve objects or to
        /// read the item gives a removed result.
        /// </summary>
        public SpNodeResult _DoSpAction(ListItemPacket packet, Action<ClientContext, ListItemPacket, Folder> actionFunc)
        {
            using (var context = _ClientContext)
            {
                try
                {
                    var spObjects = new SpFSObjects(context, packet);
                    Exception ex = null;
                    try
                    {
                        actionFunc(context, packet, spObjects.Folder);
                    }
                    catch(Exception ex2)
                    {
                        ex = ex2;
                    }
                    var item = _FetchListItem(context, spObjects.List, packet);
                    return new SpNodeResult(item, ex);
                }
                catch (Exception ex3)
                {
                    return new SpNodeResult(packet.Id, ex3).MarkRemoved();
                }
            }
        }

        /// <summary>
        /// The folder is loaded before the action so FolderItem is available, and a load failure is
        /// reported like an action failure.
        /// </summary>
        public SpNodeResult _DoSpFolderItemAction(ListItemPacket packet, Action<ClientContext, ListItemPacket, ListItem> actionFunc)
        {
            using (var context = _ClientContext)
            {
                try
                {
                    var spObjects = new SpFSObjects(context, packet);
                    Exception ex = null;
                    try
                    {
                        spObjects.LoadFolder(fConfig);
                        actionFunc(context, packet, spObjects.FolderItem);
                    }
                    catch (Exception ex2)
                    {
                        ex = ex2;
                    }
                    var item = _FetchListItem(context, spObjects.List, packet);
                    return new SpNodeResult(item, ex);
                }
                catch (Exception ex3)
                {
                    return new SpNodeResult(packet.Id, ex3).MarkRemoved();
                }
            }
        }

        /// <summary>
        /// Uses the passed connection rather than the active one, because this establishes the
        /// connection. It writes back the context's credentials and server version and sets the
        /// active user from the root web.
        /// </summary>
        public IXNode FetchRootWeb(ConnectionInfo connectionInfo)
        {
            using(var context = fSpFactory.CreateClientContext(connectionInfo))
            {
                var web = context.Site.RootWeb;
                context.Fetch(web, 
                    _web => _web.Id,
                    _web => _web.Title,
                    _web => _web.ServerRelativeUrl, 
                    _web => _web.CurrentUser);
                connectionInfo.Credentials = context.Credentials;
                connectionInfo.ServerVersion = context.ServerVersion;
                _InitializeActiveUser(connectionInfo, web);
                return fSpFactory.CreateSpSite(web);
            }
        }

        /// <summary>
        /// A web with no current user clears the active user; otherwise it is set from the web
        /// user's id and the connection's login name.
        /// </summary>
        private void _InitializeActiveUser(ConnectionInfo connectionInfo, Web web)
        {
            var user = web.CurrentUser;
            if (user == null)
                fUserManager.ResetActiveUser();
            else
                fUserManager.SetActiveUser(user.Id, connectionInfo.UserInfo.LoginName, connectionInfo);
        }

        public IEnumerable<IXNode> FetchRootChildWebs(ConnectionInfo connectionInfo)
        {
            using(var context = fSpFactory.CreateClientContext(connectionInfo))
            {
                var web = context.Site.RootWeb;
                return _FetchChildWebs(context, web);
            }
        }

        public IEnumerable<IXNode> FetchLists(ConnectionInfo connectionInfo)
        {
            using (var context = fSpFactory.CreateClientContext(connectionInfo))
            {
                var web = context.Site.RootWeb;
                return _FetchLists(context, web);
            }
        }

        public IEnumerable<IXNode> FetchChildWebs(Guid webId)
        {
            using(var context = _ClientContext)
            {
                var web = context.Site.OpenWebById(webId);
                return _FetchChildWebs(context, web);
            }
        }

        public IEnumerable<IXNode> FetchLists(Guid webId)
        {
            using (var context = _ClientContext)
            {
                var web = context.Site.OpenWebById(webId);
                return _FetchLists(context, web);
            }
        }

        public IEnumerable<IXNode> FetchListItems(ListItemCollectionPacket packet)
        {
            using (var context = _ClientContext)
            {
                var web = context.Site.OpenWebById(packet.WebGuid);
                var list = web.Lists.GetById(packet.ListGuid);
                return _FetchListItems(context, list, packet);
            }
        }

        /// <summary>
        /// Resolves the list from its relative URL and lets the packet replace login names in its
        /// query with user ids, looked up from cache or the server.
        /// </summary>
        public IEnumerable<IXNode> FetchListItems(QueryListItemsPacket packet)
        {
            using (var context = _ClientContext)
            {
                var currentList = packet.ListRelativeUrl.ToList(context);
                packet.InitializeQueryWithUserIds(loginName => _QueryUserId(currentList.ParentWeb, loginName));
                return _FetchListItems(context, currentList, packet);
            }
        }

        public IXNode FetchWeb(Guid webId)
        {
            using(var context = _ClientContext)
            {
                var web = context.Site.OpenWebById(webId);
                return _FetchWeb(context, web);
            }
        }

        public IXNode FetchList(Guid webId, Guid listId)
        {
            using(var context = _ClientContext)
            {
                var web = context.Site.OpenWebById(webId);
                var list = web.Lists.GetById(listId);
                return _FetchList(context, list);
            }
        }
        public IXNode FetchList(string listRelativeUrl)
        {
            using(var context = _ClientContext)
            {
                var list = listRelativeUrl.ToList(context);
                return _FetchList(context, list);
            }
        }

        public IXNode FetchListItem(ListItemPacket packet)
        {
            using (var context = _ClientContext)
            {
                var web = context.Site.OpenWebById(packet.WebGuid);
                var list = web.Lists.GetById(packet.ListGuid);
                return _FetchListItem(context, list, packet);
            }
        }

        private IEnumerable<IXNode> _FetchChildWebs(ClientContext context, Web parentWeb)
        {
            var items = context.FetchQuery(parentWeb.Webs.Include(
                _web => _web.Id,
                _web => _web.Title,
                _web => _web.ServerRelativeUrl));
            return fSpFactory.CreateSpWebs(items);
        }

        private IEnumerable<IXNode> _FetchLists(ClientContext context, Web parentWeb)
        {
            _Debug(3);
            var items = context.FetchQuery(parentWeb.Lists.Include(_ListFetchParameters));
            return fSpFactory.CreateSpLists(items);
        }

        private IEnumerable<IXNode> _FetchListItems(ClientContext context, List parentList, ListItemCollectionPacket packet)
        {
            _Debug(3);
            var itemList = parentList.GetItems(packet.Query);
            var items = context.FetchQuery(itemList);
            return fSpFactory.CreateSpListItems(items, packet.FieldNames, _ToLockStatus);
        }
        
        private IEnumerable<IXNode> _FetchListItems(ClientContext context, List parentList, QueryListItemsPacket packet)
        {
            _Debug(3);
            var itemList = parentList.GetItems(packet.Query);
            var items = context.FetchQuery(itemList);
            return fSpFactory.CreateSpListItems(items, packet.FieldNames, _ToLockStatus);
        }

        /// <summary>
        /// Runs the packet's query and takes the first match, returning null when nothing matches
        /// so callers can mark the node removed.
        /// </summary>
        private IXNode _FetchListItem(ClientContext context, List parentList, ListItemPacket packet)
        {
            _Debug(3);
            var itemList = parentList.GetItems(packet.Query);
            var item = context.FetchQuery(itemList).FirstOrDefault();
            if (item != null)
                return fSpFactory.CreateSpListItem(item, packet.FieldNames, _ToLockStatus);
            return null;
        }

        /// <summary>
        /// A search-result id means the file is loaded directly instead of queried from the list.
        /// </summary>
        private IXNode _FetchListItem(ClientContext context, SpFSObjects spObjects, ListItemPacket packet)
        {
            _Debug(3);
            if (packet.SearchResultId != null)
                return _FetchFile(spObjects);

            return _FetchListItem(context, spObjects.List, packet);
        }

        private IXNode _FetchFile(SpFSObjects spObjects)
        {
            spObjects.LoadFile();
            return fSpFactory.CreateSpFile(spObjects.File, _ToLockStatus);
        }

        private IXNode _FetchWeb(ClientContext context, Web currentWeb)
        {
            context.Fetch(currentWeb, 
                _web => _web.Id,
                _web => _web.Title,
                _web => _web.ServerRelativeUrl);
            return fSpFactory.CreateSpWeb(currentWeb);
        }

        private IXNode _FetchList(ClientContext context, List list)
        {
            context.Fetch(list, _ListFetchParameters);
            return fSpFactory.CreateSpList(list);
        }

        /// <summary>
        /// Shared by single-list fetches and list-collection includes so both load the same
        /// properties; each access builds a new array.
        /// </summary>
        private static Expression<Func<List, object>>[] _ListFetchParameters
        {
            get
            {
                return new Expression<Func<List, object>>[] { 
                    _list => _list.Id, 
                    _list => _list.Title, 
                    _list => _list.RootFolder.ServerRelativeUrl,
                    _list => _list.BaseType,
                    _list => _list.ParentWebUrl,
                    _list => _list.Hidden,
                    _list => _list.EnableFolderCreation,
                    _list => _list.EnableMinorVersions,
                    _list => _list.EnableVersioning,
                    _list => _list.Fields,
                    _list => _list.Views
                };
            }
        }

        /// <summary>
        /// Returns the checkout user's login name, or empty when the file is missing or not checked
        /// out. The second element is always an empty string.
        /// </summary>
        public Tuple<string,string> QueryLockingAccount(ISpLocator locator, string relativeWebUrl)
        {
            using (var context = _ClientContext)
            {
                var fr = _QueryFile(context, locator, relativeWebUrl);
                return new Tuple<string, string>(_QueryUserName(fr.Item1), fr.Item2);
            }
        }

        public Tuple<string, string> QueryResourceId(ISpLocator locator, string relativeWebUrl)
        {
            using (var context = _ClientContext)
            {
                var fr = _QueryFile(context, locator, relativeWebUrl);
                return new Tuple<string, string>(fr.Item1 != null ? fr.Item1.ServerRelativeUrl : String.Empty, fr.Item2);
            }
        }

        /// <summary>
        /// Tries the given web, then a web found from the locator's candidates. A failed search
        /// returns the empty first result; unlike the packet path, nothing is recorded.
        /// </summary>
        private static Tuple<Microsoft.SharePoint.Client.File, string> _QueryFile(ClientContext context, ISpLocator locator, string relativeWebUrl)
        {
            var web = context.Site.OpenWeb(relativeWebUrl);
            var r = _LoadFile(context, locator, web);
            if (r.Item1 != null)
                return r;
            try
            {
                web = _TryFindWeb(context, web, locator);
            }
            catch (Exception)
            {
                return r;
            }
            return _LoadFile(context, locator, web);
        }

        /// <summary>
        /// Returns the file only when it exists. A null web, a missing file or any load error all
        /// give a null file with an empty string.
        /// </summary>
        private static Tuple<Microsoft.SharePoint.Client.File, string> _LoadFile(ClientContext context, ISpLocator locator, Web web)
        {
            try
            {
                if (web != null)
                {
                    var file = web.GetFileByServerRelativeUrl(locator.AbsolutePath);
                    context.Load(web, w => w.ServerRelativeUrl);
                    context.Load(file, f => f.Exists, f => f.ServerRelativeUrl, f => f.CheckedOutByUser);
                    context.ExecuteQuery();
                    if (file.Exists)
                        return new Tuple<Microsoft.SharePoint.Client.File, string>(file, String.Empty);
                }
            }
            catch (Exception) {}
            return new Tuple<Microsoft.SharePoint.Client.File, string>(null, String.Empty);
        }

        /// <summary>
        /// Returns empty unless LoginName was loaded on the checkout user, so an unloaded or absent
        /// user gives "".
        /// </summary>
        private static string _QueryUserName(Microsoft.SharePoint.Client.File file)
        {
            if (file == null)
                return String.Empty;
            var user = file.CheckedOutByUser;
            if (!user.IsObjectPropertyInstantiated("LoginName"))
                return String.Empty;
            return user.LoginName;
        }
        
        /// <summary>
        /// FindUserId returns -1 for an unknown login, which triggers a server lookup that also
        /// fills the cache.
        /// </summary>
        private int _QueryUserId(Web web, string loginName)
        {
            var userId = fUserManager.FindUserId(loginName);
            return userId == -1 ? _FetchUserId(web, loginName) : userId;
        }

        /// <summary>
        /// Resolves the login on the server and caches the id. Any failure leaves the result at -1.
        /// </summary>
        private int _FetchUserId(Web web, string loginName)
        {
            int userId = -1;
            try
            {
                var user = web.EnsureUser(loginName);
                web.Context.LoadAndExecute(user);
                userId = user.Id;
                fUserManager.AddUser(userId, loginName);
            }
            catch (Exception) {}
            return userId;
        }

        /// <summary>
        /// Starts with an empty bin model so an error result still carries the web URL. Opening the
        /// bin queues no request, so load errors surface inside the try.
        /// </summary>
        public SpRecycleBinResult FetchRecycleBin(string relativeWebUrl)
        {
            using(var context = _ClientContext)
            {
                ISpRecycleBin recycleBin = new SpRecycleBin(relativeWebUrl, null);
                var bin = _QueryRecycleBin(context, relativeWebUrl);
                try
                {
                    recycleBin = _FetchRecycleBin(relativeWebUrl, bin);
                    return new SpRecycleBinResult(recycleBin);
                }
                catch (Exception ex)
                {
                    return new SpRecycleBinResult(recycleBin, ex);
                }
            }
        }

        /// <summary>
        /// Sets the progress template before deletions, removes the selected items in parallel,
        /// then reloads the bin. Any failure returns the last bin model with the exception.
        /// </summary>
        public SpRecycleBinResult DeleteRecycledItems(RecycleBinActionPacket packet)
        {
            using (var context = _ClientContext)
            {
                packet.MessageTemplate = fL10NService[NlsKey.ItemDeleted];
                var relativeWebUrl = packet.RelativeWebUrl;
				ISpRecycleBin recycleBin = new SpRecycleBin(relativeWebUrl, null);
                try
                {
					var bin = _LoadRecycleBin(context, relativeWebUrl);
					var items = packet.SelectRecycleBinItems(bin);
                    Parallel.ForEach(items, item => _DeleteRecycledItem(item, packet));
                    recycleBin = _FetchRecycleBin(relativeWebUrl, bin);
                    return new SpRecycleBinResult(recycleBin);
                }
                catch (Exception ex)
                {
                    return new SpRecycleBinResult(recycleBin, ex);
                }
            }
        }

		/// <summary>
		/// Restores the selected items in parallel and returns the refreshed bin, per-item errors
		/// and the restored items' directory names. If the refresh fails, a second context reloads
		/// the bin, and that error is added to the aggregate.
		/// </summary>
		public SpRecycleBinResult RestoreRecycledItems(RecycleBinActionPacket packet)
        {
			using (var context = _ClientContext)
			{
                packet.MessageTemplate = fL10NService[NlsKey.ItemRestored];
                var relativeWebUrl = packet.RelativeWebUrl;
				ISpRecycleBin recycleBin = new SpRecycleBin(relativeWebUrl, null);
				// Parallel.ForEach adds from several threads at once, so the collection must be
				// synchronized.
				var results = new SynchronizedCollection<StringResult>();
				try
				{
					var bin = _LoadRecycleBin(context, relativeWebUrl);
                    var items = packet.SelectRecycleBinItems(bin);
                    Parallel.ForEach(items, item => results.Add(_RestoreRecycledItem(item, packet)));
                    try
                    {
                        recycleBin = _FetchRecycleBin(relativeWebUrl, bin);
                        return new SpRecycleBinResult(recycleBin, _AggregateExceptions(results)){ RestoredItemDirNames = results.Select(r => r.Value).ToArray() };
                    }
                    catch(Exception ex)
                    {
                        using (var context2 = _ClientContext)
                        {
                            var bin2 = _LoadRecycleBin(context2, relativeWebUrl);
                            recycleBin = _FetchRecycleBin(relativeWebUrl, bin2);
                            return new SpRecycleBinResult(recycleBin, _AggregateExceptions(results, ex)){ RestoredItemDirNames = results.Select(r => r.Value).ToArray() };
                        }
                    }
				}
				catch (Exception ex)
				{
					var aggregateEx = _AggregateExceptions(results, ex);
					return new SpRecycleBinResult(recycleBin, aggregateEx){ RestoredItemDirNames = results.Select(r => r.Value).ToArray() };
				}
			}
        }

		/// <summary>
		/// Title and DirName are read before the restore call, and the directory name is returned
		/// alongside any restore error.
		/// </summary>
		private static StringResult _RestoreRecycledItem(RecycleBinItem item, RecycleBinActionPacket packet)
		{
			var title = item.Title;
            var dirName = item.DirName;
            var error = item.SafeRestore();
			packet.NotifyProgress(title);
		    return new StringResult{Value = dirName, Exception = error};
		}

		/// <summary>
		/// Progress is reported per item after the delete call, with the item's title.
		/// </summary>
		private static void _DeleteRecycledItem(RecycleBinItem item, RecycleBinActionPacket packet)
		{
			var title = item.Title;
            item.SafeDeleteObject();
			packet.NotifyProgress(title);
		}

        /// <summary>
        /// Returns the web's recycle bin collection without loading it.
        /// </summary>
        private static RecycleBinItemCollection _QueryRecycleBin(ClientContext context, string relativeWebUrl)
        {
            var web = context.Site.OpenWeb(relativeWebUrl);
            return web.RecycleBin;
        }

        private static RecycleBinItemCollection _LoadRecycleBin(ClientContext context, string relativeWebUrl)
        {
            var bin = _QueryRecycleBin(context, relativeWebUrl);
            _LoadRecycleBinItems(bin);
            return bin;
        }

        /// <summary>
        /// (Re)loads the bin's items with what the recycled item model reads, and builds the model.
        /// </summary>
        private ISpRecycleBin _FetchRecycleBin(string relativeWebUrl, RecycleBinItemCollection bin)
        {
            // Runs even after a load in _LoadRecycleBin, so the model reflects the bin after
            // deletes or restores.
            _LoadRecycleBinItems(bin);
            return fSpFactory.CreateSpRecycleBin(relativeWebUrl, bin);
        }

        /// <summary>
        /// Loads the id, names, type, size, deletion date and the deleter and author titles in one
        /// round trip.
        /// </summary>
        private static void _LoadRecycleBinItems(RecycleBinItemCollection bin)
        {
            bin.Context.LoadAndExecute(bin, items => items.Include(
                i => i.Id, i => i.Title, i => i.LeafName, i => i.DirName, i => i.ItemType, i => i.Size,
                i => i.DeletedDate, i => i.DeletedBy.Title, i => i.Author.Title));
        }

		/// <summary>
		/// Collects per-item exceptions plus the optional outer one and returns null when there are
		/// none, so callers can pass the result directly as the error.
		/// </summary>
		private static Exception _AggregateExceptions(IEnumerable<StringResult> stringResults, Exception ex = null)
		{
            var exceptions = stringResults.Where(r => r.Exception != null).Select(r => r.Exception).ToList();
            if (ex != null)
				exceptions.Add(ex);

			if (!exceptions.Any())
				return null;
			return new AggregateException(exceptions);
		}

        public string ToAbsoluteUrl(string relativeUrl)
        {
            return _ActiveConnection.ToAbsoluteUrl(relativeUrl);
        }

        public string ToNixPath(string url)
        {
            return _ActiveConnection.ToNixPath(url);
        }

        private ConnectionInfo _ActiveConnection
        {
            get { return fUserManager.ConnectionInfo; }
        }

        /// <summary>
        /// Each read asks the factory for a context on the active connection; callers own it and
        /// dispose it with using.
        /// </summary>
        private ClientContext _ClientContext
        {
            get { return fSpFactory.CreateClientContext(_ActiveConnection); }
        }

        /// <summary>
        /// An empty user id means unlocked. Otherwise the id is parsed and compared to the active
        /// user. A lock by the active user without an edit-mode cache entry is downgraded: id "12",
        /// active user 12 and no cached copy give LockedByMeNoCache. A non-numeric id makes
        /// Int32.Parse throw.
        /// </summary>
        private XLockStatus _ToLockStatus(string userIdValue, ListItem spListItem, SpData spData)
        {
            var status = XLockStatus.Unlocked;
            if (!String.IsNullOrEmpty(userIdValue))
            {
                var userId = Int32.Parse(userIdValue);
                status = fUserManager.IsActiveUserId(userId) ? XLockStatus.LockedByMe : XLockStatus.LockedByOthers;
            }
            if (status == XLockStatus.LockedByMe)
            {
                var cacheId = _CreateCacheId(spData);
                if (!fCacheProvider.HasItem(cacheId, OpenMode.Edit))
                    status = XLockStatus.LockedByMeNoCache;
            }
            return status;
        }

        /// <summary>
        /// The cache key combines the item's FileRef as a Unix-style path with its _dlc_DocId
        /// value.
        /// </summary>
        private ICacheId _CreateCacheId(SpData spData)
        {
            return new CacheId(ToNixPath(spData["FileRef"]), null, spData["_dlc_DocId"]);
        }

        /// <summary>
        /// Needs CheckOutType and CheckedOutByUser.Id loaded, which _LoadFile does in both of its
        /// branches.
        /// </summary>
        private bool HasMyLock(Microsoft.SharePoint.Client.File file)
        {
            return file.CheckOutType != CheckOutType.None && fUserManager.IsActiveUserId(file.CheckedOutByUser.Id);
        }

        private void _NotifyProgress(ListItemPacket packet, NlsKey nlsKey)
        {
            var msg = fL10NService.Emplace(nlsKey, packet.Name);
            packet.NotifyProgress(msg);
        }

        private void _NotifyProgress(ResourcePacket packet, NlsKey nlsKey)
        {
            var msg = fL10NService.Emplace(nlsKey, packet.Name);
            packet.NotifyProgress(msg);
        }

        private static void _Debug(int n = 3)
        {
        }
    }
}
