using DalveRo.Kit.Async;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Fetch;
using DalveRo.SPO.Query.Depot;
using DalveRo.SPO.Query.Messages;
using DalveRo.SPO.SharePoint;
using System;
using System.Collections.Generic;
using System.Linq;
using Async = DalveRo.Kit.Async;
using Client = Microsoft.SharePoint.Client;
using SP = DalveRo.SPO.SharePoint.SP;

namespace DalveRo.SPO.Query.Providers {
	// notes:
	// * using 'AllowIncrementalResults' to force SPO to allow List Threshold queries
	// * items are loaded in chunks; one progress update per chunk
	internal sealed class ContainerChunkFetcher: ProviderBase, IContainerFetcher {

		/// <summary>
		/// Page size for each round trip; a container of 2500 items takes three queries (1001,
		/// 1001, 498) and gives three progress updates.
		/// </summary>
		private const int ROW_LIMIT = 1001;

		// ctor
		public ContainerChunkFetcher(IProviderServices services): base(services) {}

		#region IContainerFetcher

		public void FetchDocLibRemotely(FetchDocumentLibrary e, ContainerFetchInfo info) {

			// build context
			var container = info.Container;
			var session = info.Session;
			var ctx = new ContainerFetchContext() {
				ObjectId = e.ObjectId,
				Context = _CreateContext(session),
				User = session.User,
				ListId = container["Id"], 
				FolderUrl = container["RootFolder.ServerRelativeUrl"]
			};

			// start fetch
			_StartFetchDocLib(ctx, e);
		}

		/// <summary>
		/// Only failures are hooked; success is published page by page from inside the worker.
		/// </summary>
		private void _StartFetchDocLib(ContainerFetchContext ctx, Message src) {

			// store context in task and start async task...
			Async.ParallelHelper.StartLongTask(() => { _FetchDocLib(ctx, src);
			}).OnError((t) => {				
				_ContainerFetchFailed(t, ctx.ObjectId, src);
			});
		}

		/// <summary>
		/// The context is disposed only after every page has been fetched, since _LoadChildren uses
		/// it in its loop.
		/// </summary>
		private void _FetchDocLib(ContainerFetchContext ctx, Message src) {

			using (var spCtx = ctx.Context) {

				// create the list and load all of it's content
				var list = spCtx.Web.Lists.GetById(new Guid(ctx.ListId));
				spCtx.LoadList(list);

				// load children, with SharePoint, and create data for UI
				_LoadChildren(ctx, src, spCtx, list);
			}
		}

		public void FetchFolderRemotely(FetchFolder e, ContainerFetchInfo info) {

			// build context
			var container = info.Container;
			var session = info.Session;
			var ctx = new ContainerFetchContext() {
				ObjectId = e.ObjectId,
				Context = _CreateContext(session),
				User = session.User,
				ListId = container["ListId"], 
				FolderUrl = container["FileRef"]
			};

			// begin...
			_StartFetchFolder(ctx, e);
		}

		private void _StartFetchFolder(ContainerFetchContext ctx, Message src) {

			// store context in task and start async task...
			Async.ParallelHelper.StartLongTask(() => {
				_FetchFolder(ctx, src);
			}).OnError((t) => {
				_ContainerFetchFailed(t, ctx.ObjectId, src);
			});
		}

		/// <summary>
		/// The list and folder loads are queued here and go out with the first page request in
		/// _LoadChildren.
		/// </summary>
		private void _FetchFolder(ContainerFetchContext ctx, Message src) {

			// create the list and the folder (to itm) and load all content
			var spCtx = ctx.Context;
			var list = spCtx.Web.Lists.GetById(new Guid(ctx.ListId));
			spCtx.LoadList(list);
			var folder = spCtx.Web.GetFolderByServerRelativeUrl(ctx.FolderUrl);
			spCtx.Load(folder, fdr => fdr.ListItemAllFields);

			// load children, with SharePoint, and create data for UI
			_LoadChildren(ctx, src, spCtx, list, folder);
		}

		private void _LoadChildren(ContainerFetchContext ctx, Message src, Client.ClientContext spCtx, Client.List list, Client.Folder folder = null) {

			// creates a ViewXML that selects files and folders, of all content types		
			var camlQuery = new Client.CamlQuery() {
				AllowIncrementalResults = true,
				FolderServerRelativeUrl = ctx.FolderUrl,
				ViewXml = SP.ViewXml(SP.FSObjFieldNames, ROW_LIMIT)
			};

			// A null position asks for the first page; the server returns a null position after
			// the last page, which ends the loop.
			Client.ListItemCollectionPosition position = null;
			do {

				// we need to feed the collection back into the query (filter on top of set from server)
				camlQuery.ListItemCollectionPosition = position;

				// create the folder items
				var items = list.GetItems(camlQuery);
				spCtx.Load(items);
				spCtx.ExecuteQuery(); // now!!!

				// first run...
				if (ctx.ContainerData == null) {
					ctx.ContainerData = (folder != null)	? Factory.Create(list, folder, SP.FSObjFieldNames)
															: Factory.Create(list);
				}

				// new run...
				var data = Factory.Create(list, items, SP.FSObjFieldNames);
				// Pages accumulate in the same context, so each publish carries all items fetched
				// so far, not just the new page.
				var uiDispatcher = System.Windows.Application.Current?.Dispatcher;
				if (uiDispatcher != null) uiDispatcher.BeginInvoke(new Action(() => ctx.Add(data)));
				else ctx.Add(data);

				// update the UI...
				position = items.ListItemCollectionPosition;
				// Published after every page, including the last; the same context is shared and
				// pages are added to it on the UI thread.
				_ContainerFetched(ctx, src);

			} while (position != null);

		}

		private void _ContainerFetched(ContainerFetchContext ctx, Message src) {

			// With no current WPF application there is no dispatcher and the event is silently
			// dropped.
			var dispatcher = System.Windows.Application.Current?.Dispatcher;

			// dispatch...
			var worker = new Action(() => {
				PubSub.Publish(new ContainerFetched(src, ctx));
			});

			// dispatch...
			dispatcher?.BeginInvoke(worker);			
		}

		#endregion
	}
}
