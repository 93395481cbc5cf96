using DalveRo.Kit.Async;
using DalveRo.Kit.Events;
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

	// NOTICE: See 'ContainerChunkFetcher' for a new approach.
	internal sealed class ContainerBatchFetcher: ProviderBase, IContainerFetcher {

		// ctor
		public ContainerBatchFetcher(IProviderServices services): base(services) {}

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
				FolderUrl = container["RootFolder.ServerRelativeUrl"],
				SiteUrl = session.SiteUrl
			};

			// start fetch
			_StartFetchDocLib(ctx, e);
		}

		private void _StartFetchDocLib(ContainerFetchContext ctx, Message src) {

			// store context in task and start async task...
			Async.ParallelHelper.StartLongTask(() => { _FetchDocLib(ctx);
			}).OnComplete((t) => {
				_ContainerFetched(t, ctx, src);
			}).OnError((t) => {
				_ContainerFetchFailed(t, ctx.ObjectId, src);
			});
		}

		private void _FetchDocLib(ContainerFetchContext ctx) {

			// The using disposes the client context after the single query, so ctx.Context cannot
			// be reused once this fetch ends.
			using (var spCtx = ctx.Context) {

				// create the list and load all of it's content
				var list = spCtx.Web.Lists.GetById(new Guid(ctx.ListId));
				spCtx.LoadList(list);

				// create the folder & items
				var items = _LoadItems(spCtx, list, ctx.FolderUrl);
				// One round trip sends the list load and the item query together; the list and
				// items must not be read before this line.
				spCtx.ExecuteQuery();

				// create corresponding data object
				// The library's data is list data: with its site, as the list schemes keep it.
				ctx.ContainerData = Factory.Create(list, ctx.SiteUrl);
				ctx.ItemsData = Factory.Create(list, items, SP.FSObjFieldNames);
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
				FolderUrl = container["FileRef"],
				SiteUrl = session.SiteUrl
			};

			// start fetch
			_StartFetchFolder(ctx, e);
		}

		private void _StartFetchFolder(ContainerFetchContext ctx, Message src) {

			// store context in task and start async task...
			Async.ParallelHelper.StartLongTask(() => {
				_FetchFolder(ctx);
			}).OnComplete((t) => {
				_ContainerFetched(t, ctx, src);
			}).OnError((t) => {
				_ContainerFetchFailed(t, ctx.ObjectId, src);
			});
		}

		/// <summary>
		/// No using here, unlike the library fetch, so the client context stays undisposed after
		/// the folder fetch.
		/// </summary>
		private void _FetchFolder(ContainerFetchContext ctx) {
			var spCtx = ctx.Context;

			var list = spCtx.Web.Lists.GetById(new Guid(ctx.ListId));
			spCtx.LoadList(list);

			// create the folder, and load related data from SharePoint
			var folder = spCtx.Web.GetFolderByServerRelativeUrl(ctx.FolderUrl);
			spCtx.Load(folder, fdr => fdr.ListItemAllFields);

			// create the folder items
			var items = _LoadItems(spCtx, list, ctx.FolderUrl);
			// Sends the list, folder and item loads in one request; all three must be queued
			// before this call.
			spCtx.ExecuteQuery(); // now!!!

			var site = ctx.SiteUrl;

			// create corresponding data objects
			ctx.ListData = Factory.Create(list, site);
			ctx.ContainerData = Factory.Create(list, folder, SP.FSObjFieldNames);
			ctx.ItemsData = Factory.Create(list, items, SP.FSObjFieldNames);
		}

		// server-side filtering
		static private Microsoft.SharePoint.Client.ListItemCollection _LoadItems(Client.ClientContext ctx, Client.List list, string dir, int rowLimit = 5000) {
			// Only one query of up to rowLimit rows is sent and no position is fed back, so a
			// folder with more rows yields only the first page.
			var camlQuery = new Microsoft.SharePoint.Client.CamlQuery() {
				DatesInUtc = true,
				AllowIncrementalResults = true,
				FolderServerRelativeUrl = dir, // we don't want the folder or a list of its folders...
				ViewXml = SP.ViewXml(SP.FSObjFieldNames, rowLimit)
			};

			// create the folder items
			var items = list.GetItems(camlQuery);
			ctx.Load(items);

			return items;
		}

		#endregion

		#region FetchFolder

		/// <summary>
		/// Runs when the task ends; if the task faulted, the error path has already reported it and
		/// nothing is published.
		/// </summary>
		private void _ContainerFetched(System.Threading.Tasks.Task t, ContainerFetchContext ctx, Message src) {

			// error already handled...
			if (_CheckTaskError(t) != null) return;

			// publish event: 	
			PubSub.Publish(new ContainerFetched(src, ctx));
		}

		#endregion
	}
}
