/*
 * Answers SharePoint web messages on PubSub by running client-object-model loads on long tasks and
 * publishing the results or failures as further messages. Each flow builds a new WebFetchContext,
 * loads and executes a single query inside a using block, and hands the filled context to a
 * completion callback. The callback checks the task error, then updates the session and Depot
 * lookups and publishes follow-up messages. fWebSchemeFetchedOnce is shared by all flows, so the
 * entry flow requests FetchWebScheme only if no earlier flow has done so. FetchWeb and
 * FetchRootWebEntry try cached data first and only go to the server when it is missing.
 */
using System;
using System.Threading.Tasks;
using Microsoft.SharePoint.Client;
using DalveRo.Kit.Async;
using DalveRo.Kit.Events;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Author;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Fetch;
using DalveRo.SPO.Domain.WorkSet;
using DalveRo.SPO.Query.Depot;
using DalveRo.SPO.Query.Messages;
using DalveRo.SPO.SharePoint;

namespace DalveRo.SPO.Query.Providers {
	internal sealed class WebProvider : ProviderBase {
		public WebProvider(IProviderServices services) : base(services) {
			// Handlers are registered in the constructor, so the provider reacts to messages as
			// soon as it exists.
			_Subscribe();
		}
		/// <summary>
		/// Set by the connect, root-web and first entry flows; the entry flow skips FetchWebScheme
		/// once it is true.
		/// </summary>
		private bool fWebSchemeFetchedOnce;
		private void _Subscribe() {
			PubSub.Subscribe<FetchEntry>(_Handle).
				Subscribe<ConnectSession>(_Handle).
				Subscribe<FetchWeb>(_Handle).
				Subscribe<FetchRootWebEntry>(_Handle);
		}

		private void _Handle(FetchEntry e) {
			ISession session = e.Session;
			// This handler publishes nothing for sessions where IsWeb is false.
			if (!session.IsWeb) {
				return;
			}
			WebFetchContext ctx = new WebFetchContext {
				Context = _CreateContext(session),
				SiteUrl = session.SiteUrl
			};
			// FetchRootWeb is left false here, so _FetchWeb loads the session's current web rather
			// than the site's root web.
			ParallelHelper.StartLongTask(() => _FetchWeb(ctx)).OnComplete( t =>
				_EntryConnected(t, ctx, session, e)).OnError(t => 
					_EntryUnreachable(t, e));
		}

		private void _Handle(ConnectSession e) {
			ISession session = e.Session;
			WebFetchContext ctx = new WebFetchContext {
				Context = _CreateContext(session),
				SiteUrl = session.SiteUrl
			};
			ParallelHelper.StartLongTask(() => _Connect(ctx)).OnComplete(t =>
				_SessionConnected(t, ctx, session, e)).OnError(t =>
					_EntryUnreachable(t, e));
		}

		private void _Handle(FetchWeb e) {
			ContainerFetchInfo info = _CreateFetchInfo(e);
			// When building the fetch info fails, the error goes out with the object id and no
			// fetch is started.
			if (info.HasError) {
				PubSub.Publish(new ObjectFetchFailed(e, info.Error, e.ObjectId));
				return;
			}
			if (info.FromServer) {
				_FetchWebRemotely(e, info);
			} else {
				_FetchFromCache(e,info);
			}
		}

		private void _Handle(FetchRootWebEntry e) {
			// The remote load runs only when the cache lookup finds no entry or no cached object
			// for it.
			if (!_FetchRootWebEntryFromCache(e)) {
				_FetchRootWebEntryRemotely(e);
			}
		}

		private void _EntryConnected(Task t, WebFetchContext ctx, ISession session, Message src) {
			var err = _CheckTaskError(t);
			if (err != null) {
				return;
			}
			// This WebFetched carries only the web data; a second one carrying the whole context
			// follows at the end.
			PubSub.Publish(new WebFetched(src, ctx.WebData));
			_UpdateSession(ctx, session);
			ICmsObject web = Depot.Find(ctx.WebData.Id);
			// If Depot has no object for the fetched web id, the flow ends before the scheme
			// request and EntryFetched.
			if (web == null) {
				return;
			}
			if (!fWebSchemeFetchedOnce) {
				fWebSchemeFetchedOnce = true;
				PubSub.Publish(new FetchWebScheme(src, session));
			}
			PubSub.Publish(new EntryFetched(src, web, session)).Publish(new WebFetched(src, ctx));
		}

		private void _EntryUnreachable(Task t, Message src) {
			var err = _CheckTaskError(t);
			PubSub.Publish(new EntryUnreachable(src, err?.Message));
		}

		private void _Connect(WebFetchContext ctx) {
			var settings = ctx.Context;
			// The using block disposes the client context after one query, so every flow creates a
			// fresh context.
			using (settings) {
				settings.LoadWeb(settings.Web);
				settings.ExecuteQuery();
				ctx.User = Factory.Create(settings.Web.CurrentUser);
			}
		}


		private void _SessionConnected(Task t, WebFetchContext ctx, ISession session, Message src) {
			var err = _CheckTaskError(t);
			if (err != null) {
				return;
			}
			Depot.UpdateSession(session, ctx.User);
			_InvokeApi(session, src);
			ServerData serverData = new ServerData { Is2013 = ctx.Is2013 };
			// Setting the flag here stops a later entry fetch from requesting the scheme again.
			fWebSchemeFetchedOnce = true;
			PubSub.Publish(new FetchWebScheme(src, session)).
				Publish(new SessionConnected(src, session)).
				Publish(new ServerDataFetched(src, serverData));
		}

		private void _InvokeApi(ISession session, Message src) {
			// The auth type enum name is lowercased with the invariant culture before it is sent.
			ApiLoginDone data = new ApiLoginDone {
				SiteUrl = session.SiteUrl,
				UserName = session.UserName,
				Password = session.Password,
				AuthType = session.AuthType.ToString().ToLowerInvariant()
			};
			PubSub.Publish(new InvokeApi(src, data.Key, data));
		}

		private void _FetchWebRemotely(FetchWeb e, ContainerFetchInfo info) {
			WebFetchContext ctx = new WebFetchContext {
				ObjectId = e.ObjectId,
				Context = _CreateContext(info.Session),
				SiteUrl = info.Session.SiteUrl
			};
			_StartFetchWeb(ctx,e);
		}

		private void _StartFetchWeb(WebFetchContext ctx, Message src) {
			ParallelHelper.StartLongTask(() => _FetchWeb(ctx)).OnComplete(t =>
				_WebFetched(t, ctx, src)).OnError(t =>
					_ContainerFetchFailed(t, ctx.ObjectId, src));
		}

		private void _FetchWeb(WebFetchContext ctx) {
			var settings = ctx.Context;
			using (settings) {
				var root = settings.Site.RootWeb;
				// With FetchRootWeb true, web and root refer to the same object, so it is passed
				// to LoadWeb twice.
				var web = ctx.FetchRootWeb ? root : settings.Web;
				var webs = web.Webs;
				var lists = web.Lists;
				settings.LoadWeb(root);
				settings.LoadWeb(web);
				settings.LoadWebs(webs);
				settings.LoadDocumentLibraries(lists);
				// One ExecuteQuery round-trip serves every load above; the Factory.Create calls
				// after it read the loaded properties.
				settings.ExecuteQuery();
				ctx.SiteData = Factory.Create(root);
				ctx.WebData = Factory.Create(web);
				ctx.User = Factory.Create(web.CurrentUser);
				ctx.WebsData = Factory.Create(webs);
				ctx.ListsData = Factory.Create(lists, ctx.SiteUrl);
			}
		}

		private void _WebFetched(Task t, WebFetchContext ctx, Message src) {
			var err = _CheckTaskError(t);
			if (err != null) {
				return;
			}
			PubSub.Publish(new WebFetched(src, ctx));
		}

		private bool _FetchRootWebEntryFromCache(FetchRootWebEntry e) {
			string id = e.WorkSetId;
			// The entry is dynamic, so entry.Id is resolved at runtime.
			dynamic entry = Depot.FindEntryData(id);
			if (entry == null) {
				return false;
			}
			dynamic site = Depot.Find(entry.Id);
			if (site == null) {
				return false;
			}
			// The work-set id is passed in both id positions of the message.
			PubSub.Publish(new RootWebEntryLoaded(e, id,id, site));
			return true;
		}

		private void _FetchRootWebEntryRemotely(FetchRootWebEntry e) {
			ISession session = e.Session;
			WebFetchContext ctx = new WebFetchContext {
				Context = _CreateContext(session), 
				FetchRootWeb = true, 
				SiteUrl = session.SiteUrl
			};
			ParallelHelper.StartLongTask(() => _FetchWeb(ctx)).OnComplete(t =>
				_RootWebEntryFetched(t,ctx,session,e)).OnError(t=>
					_EntryUnreachable(t,e));
		}

		private void _RootWebEntryFetched(Task t, WebFetchContext ctx, ISession session, FetchRootWebEntry src) {
			var err = _CheckTaskError(t);
			if (err != null) {
				return;
			}
			PubSub.Publish(new WebFetched(src, ctx.WebData));
			// Only the user is copied to the session here; unlike _UpdateSession, no URLs or web
			// id are set.
			session.User = ctx.User;
			ICmsObject root = Depot.Find(ctx.WebData.Id);
			if (root == null) {
				return;
			}
			fWebSchemeFetchedOnce = true;
			PubSub.Publish(new FetchWebScheme(src,session)).Publish(new RootWebEntryFetched(src, root, session, src.WorkSetId)).
				Publish(new WebFetched(src, ctx));
		}

		private static void _UpdateSession(WebFetchContext ctx, ISession session) {
			ICmsData site = ctx.SiteData;
			ICmsData web = ctx.WebData;
			// Each URL is copied only when its data exists, but the user is always assigned, even
			// when it is null.
			if (site != null) {
				session.SiteRelativeUrl = site["ServerRelativeUrl"];
			}
			if (web != null) {
				session.WebRelativeUrl = web["ServerRelativeUrl"];
				session.WebId = web["Id"];
			}
			session.User = ctx.User;
		}

	}
}
