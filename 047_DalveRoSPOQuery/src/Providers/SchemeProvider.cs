/*
 * Loads and caches the structure of SharePoint sites in response to pub/sub messages. A
 * FetchWebScheme request walks a site's web tree on a worker thread, but only once per site URL;
 * an UpdateSchemeData request always walks it again. A successful walk publishes WebSchemeFetched
 * with the collected webs. It then reads the schema of every list whose template is 101, each in
 * parallel, and publishes SchemeDataUpdated on the main thread once all of them have finished. A
 * content type request is answered from the scheme depot when the depot has entries; otherwise the
 * types are fetched in the background, filtered by base type and published as ContentTypesFetched.
 */
#region

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Microsoft.SharePoint.Client;
using DalveRo.Kit.Async;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.ContentType;
using DalveRo.SPO.Domain.Scheme;
using DalveRo.SPO.Domain.Settings;
using DalveRo.Kit.Wpf.Extensions;
using DalveRo.SPO.Query.Messages;
using DalveRo.SPO.Query.Scheme;

#endregion

namespace DalveRo.SPO.Query.Providers
{
	internal sealed partial class SchemeProvider : ProviderBase
	{
		/// <summary>
		/// Site URLs are recorded here before their fetch starts; a failed fetch removes the URL
		/// so a later request can retry it.
		/// </summary>
		private ISettings fSettings;
		private ISchemeDepot fScheme;
		private SchemePaths fPaths;
		/// <summary>
		/// Every access happens under a lock on this list, because entries are added by message
		/// handlers and removed by the failure continuation of a background task.
		/// </summary>
		private readonly IList<string> fFetched = new List<string>();
		/// <summary>
		/// Replaced with a new empty bag once every list schema task has finished, so its contents
		/// cover only one scheme fetch.
		/// </summary>
		private ConcurrentBag<string> fFetchedWebs = new ConcurrentBag<string>();
		private readonly bool fDownloadEnabled = true;

		#region Creation

		public SchemeProvider([NotNull] IProviderServices services, [NotNull] ISettings settings, ISchemeDepot scheme
			, SchemePaths paths) : base(services)
		{
			var _settings = settings;
			var _scheme = scheme;
			var _paths = paths;
            
			fSettings = _settings;
			fScheme = _scheme;
			fPaths = _paths;
            
			_Subscribe();
		}

		private void _Subscribe()
		{
			PubSub
				.Subscribe<FetchWebScheme>(_Handle)
				.Subscribe<FetchContentTypes>(_Handle)
				.Subscribe<UpdateSchemeData>(_Handle);
		}

		#endregion
		#region Web Scheme

		private void _Handle(FetchWebScheme e)
		{
			var session = e.Session;
			var siteUrl = session.SiteUrl;

			// _HasFetched both tests and marks the URL, so two requests for the same site start
			// only one walk.
			if (!_HasFetched(siteUrl))
				_FetchWebs(session, siteUrl, e);
		}

		/// <summary>
		/// A refresh reads the site's webs and lists again, even when they were read before.
		/// </summary>
		private void _Handle(UpdateSchemeData e)
		{
			_FetchWebs(e.Session, e.Session.SiteUrl, e);
		}

		#endregion
		#region Content Types

		private void _Handle(FetchContentTypes e)
		{
			// A non-empty result from the depot answers the request at once, without contacting
			// the server.
			var cts = fScheme.FindContentTypes(e.Object.ListId, e.BaseType);

			if (cts.IsEmpty())
				_FetchContentTypes(e.ListId, e.BaseType, e.Session, e);
			else
				PubSub.Publish(new ContentTypesFetched(e, cts));
		}

		#endregion
		/// <summary>
		/// The test and the add happen under one lock, so this returns false only once for a URL
		/// until a failed fetch removes it.
		/// </summary>
		private bool _HasFetched([NotNull] string siteUrl)
		{
			lock (fFetched)
			{
				if (fFetched.Contains(siteUrl)) return true;

				fFetched.Add(siteUrl);

				return false;
			}
		}

		#region Fetch Web Scheme

		private void _FetchWebs(ISession session, string siteUrl, Message src)
		{
			Logger.Info("_FetchWebs - " + siteUrl);

			// Both lists are filled by the worker task and are read only by the completion
			// continuation after that task ends.
			var webItems = new List<WebItem>();
			var listIds = new List<ListId>();

			// The walk runs on a worker thread; completion publishes the scheme and failure is
			// logged and unmarks the URL.
			ParallelHelper.OnError(
				ParallelHelper.OnComplete(
					Task.Run(() => { _FetchWebs(session, webItems, listIds); }),
					t => _WebsFetched(t, siteUrl, webItems, listIds, src, session)
				),
				t =>
				{
					lock (fFetched)
						fFetched.Remove(siteUrl);

					_WebsFetchFailed(t);
				}
			);
		}

		private void _FetchWebs(ISession session, [NotNull] IList<WebItem> webItems, [NotNull] IList<ListId> listIds)
		{
			using (var ctx = Sp.CreateContext(session))
				_FetchWebs(ctx, webItems, listIds);
		}

		private void _FetchWebs(ClientContext ctx, [NotNull] IList<WebItem> webItems, [NotNull] IList<ListId> listIds)
		{
			var webs = new Queue<Web>();

			// The walk is breadth-first from the root web, so webItems holds the root, then its
			// subwebs, then their subwebs; each web costs one ExecuteQuery round trip.
			webs.Enqueue(ctx.Site.RootWeb);

			while (!webs.IsEmpty())
			{
				var web = webs.Dequeue();

				_FetchWeb(ctx, webItems, listIds, web);

				// web.Webs is filled at this point because _FetchWeb loaded it through the same
				// context.
				foreach (var subweb in web.Webs)
					webs.Enqueue(subweb);
			}
		}

		private static void _FetchWeb([NotNull] ClientContext ctx, [NotNull] IList<WebItem> webItems, [NotNull] IList<ListId> listIds, [NotNull] Web web)
		{
			ctx.Load(web,
				w => w.Id,
				w => w.ServerRelativeUrl,
				w => w.RecycleBinEnabled,
				w => w.Webs
				);

			// Only lists whose BaseTemplate is 101 are requested, and only their Title and Id are
			// loaded.
			var result = ctx.LoadQuery(
				web.Lists
					.Where(l => l.BaseTemplate == 101)
					.Include(
						l => l.Title,
						l => l.Id
					)
				);

			// A single round trip loads both the web's properties and its filtered lists; the
			// reads below depend on it.
			ctx.ExecuteQuery();

			webItems.Add(new WebItem(web.Id, web.ServerRelativeUrl, web.RecycleBinEnabled));

			foreach (var list in result)
				listIds.Add(new ListId(list.Title, list.Id, web.Id, web.ServerRelativeUrl));
		}

		private void _WebsFetched(Task t, string siteUrl, IList<WebItem> webItems, IList<ListId> listIds, Message src, ISession session)
		{
			Logger.Info("_WebsFetched");

			// List schemas are fetched only after a walk that finished without error.
			if (_CheckTaskError(t) == null)
			{
				PubSub.Publish(new WebSchemeFetched(src, siteUrl, webItems));

				ParallelHelper.OnError(
					Task.Run(() => { _FetchAllListSchemaAsync(siteUrl, listIds, session, src); }),
					_FetchAllFieldsFailed
				);
			}
		}

		private void _WebsFetchFailed(Task t)
		{
			var error = _CheckTaskError(t);

			Logger.Error(error);
		}

		private void _FetchAllListSchemaAsync(string siteUrl, [NotNull] IList<ListId> listIds, ISession session, Message src)
		{
			Logger.Info("_FetchAllListSchemaAsync - " + listIds.Count);

			_FetchAllListSchema(siteUrl, listIds, session, src);
		}

		private async void _FetchAllListSchema(string siteUrl, [NotNull] IList<ListId> listIds, ISession session, Message src)
		{
			// One task is started per list, all at once; _FetchListSchema catches and logs its own
			// errors, so one failing list does not stop the others.
			var tasks = listIds.Select(
				listId => Task.Run(() => { _FetchListSchema(siteUrl, listId, session); }))
				.ToList();

			// Each completed task is removed until none remain, so the code below runs only after
			// every list has been processed.
			while (tasks.Any())
			{
				var task = await Task.WhenAny(tasks);

				tasks.Remove(task);
			}

			fFetchedWebs = new ConcurrentBag<string>();

			Logger.Info("_FetchAllListSchema - Done");
			new Action(() => PubSub.Publish(new SchemeDataUpdated(src))).InvokeOnMain();
		}

		private void _FetchListSchema(string siteUrl, ListId listId, ISession session)
		{
			try
			{
				// Each list gets a session and ClientContext scoped to the URL of its own web.
				var s = session.CreateFor(listId.WebRelatvieUrl, CmsType.Web);

				using (var ctx = Sp.CreateContext(s))
				{
					// This runs once per list, so a web with three lists gets three calls.
					_FetchWebSchema(siteUrl, listId.WebId, ctx);

					_FetchListSchema(siteUrl, listId, ctx);
				}
			}
			catch (Exception e)
			{
				Logger.Error(e);
			}
		}

		private void _FetchAllFieldsFailed(Task t)
		{
			var error = _CheckTaskError(t);

			Logger.Error(error);
		}

		#endregion
		#region Fetch ContentTypes

		private void _FetchContentTypes(Guid listId, CmsType baseType, ISession session, Message src)
		{
			// The background task assigns cts through the ref parameter; the continuation reads it
			// only after that task has ended.
			IEnumerable<IContentType> cts = null;

			ParallelHelper.ContinueOnMainThread(

				ParallelHelper.StartLongTask(() => { _FetchContentTypes(listId, session, ref cts); }),

				t => _ContentTypesFetched(t, baseType, cts, src)
			);
		}

		private void _ContentTypesFetched(Task t, CmsType baseType, IEnumerable<IContentType> cts, Message src)
		{
			var error = _CheckTaskError(t);

			Logger.Error(error);

			// A failed fetch, or one that assigned nothing, publishes an empty set.
			cts = cts ?? new IContentType[] {};

			// For File, only the IsFile types are kept; for Folder, folders and document sets are
			// kept; any other base type keeps every type.
			if (baseType == CmsType.File)
				cts = cts.Where(ct => ct.IsFile).ToArray();
			else if (baseType == CmsType.Folder)
				cts = cts.Where(ct => ct.IsFolder || ct.IsDocSet).ToArray();

			PubSub.Publish(new ContentTypesFetched(src, cts));
		}

		#endregion
	}
}
