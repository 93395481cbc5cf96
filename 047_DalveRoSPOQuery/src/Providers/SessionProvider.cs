/*
 * Keeps the connected sessions and answers session lookups over pub/sub. SessionConnected adds a
 * connected session once, matched by Match, and records it with its user in the object depot.
 * QuerySession takes the session from the message, or from the doc cache by ChronicleId. It then
 * prefers a matching connected session over the depot's. RequestSession connects an entry and, on
 * success, publishes the pending message again. WebFetchContext holds the pieces of data gathered
 * for one web fetch.
 */
#region

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using JetBrains.Annotations;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Action;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Query.Cache;
using DalveRo.SPO.Query.Depot;

#endregion

namespace DalveRo.SPO.Query.Providers
{
	internal sealed class SessionProvider : ProviderBase
	{
		private IObjectDepot fDepot;
		private IDocCache fCache;
		private readonly IList<ISession> fConnections = new List<ISession>();

		public SessionProvider(IProviderServices services, [NotNull] IObjectDepot depot, [NotNull] IDocCache cache) : base(services)
		{
			var _depot = depot;
			var _cache = cache;

			fDepot = _depot;
			fCache = _cache;

			_Subscribe();
		}

		protected override void Dispose(bool disposing)
		{
			fConnections.Clear();

			base.Dispose(disposing);
		}

		private void _Subscribe()
		{
			PubSub
				.Subscribe<SessionConnected>(_Handle)
				.Subscribe<RequestSession>(_Handle)
				.Subscribe<QuerySession>(_Handle)
				;
		}

		private void _Handle(SessionConnected e)
		{
			_Add(e.Session);
		}

		private void _Handle(RequestSession e)
		{
			var connected = _ConnectSession(e.EntryId, e);

			// The dynamic cast picks the _Notify overload from the runtime type, so only
			// RequestExecuteAction or ExecuteAction can bind; any other type fails at runtime
			// binding.
			if (connected && e.PendingMessage != null)
				_Notify((dynamic) e.PendingMessage);
		}

		private void _Handle(QuerySession e)
		{
			var session = e.Session ?? fCache.FindSession(e.ChronicleId);
		
			// The result is written back into the message itself; it can be null when neither the
			// list nor the depot knows the session.
			e.Session = _Find(session) ?? fDepot.FindSession(session);
		}

		#region Request Execute Action

		private void _Notify(RequestExecuteAction m)
		{
			PubSub.Publish(m);
		}

		private void _Notify(ExecuteAction m)
		{
			PubSub.Publish(m);
		}

		#endregion
		private void _Add(ISession session)
		{
			// Null and disconnected sessions are ignored.
			if (session == null || !session.IsConnected)
				return;

			// The duplicate check uses Match, so a session that is already known neither enters
			// the list twice nor updates the depot again.
			if (_Find(session) == null)
			{
				fConnections.Add(session);

				fDepot.UpdateSession(session, session.User);
			}
		}

		private ISession _Find(ISession session)
		{
			return fConnections.FirstOrDefault(sess => sess.Match(session));
		}

	}

	internal sealed class WebFetchContext : FetchContext
	{
		// Web Object
		[CanBeNull]
		public CmsId				ObjectId { get; set; }
		public bool					FetchRootWeb { get; set; }
		[NotNull]
		public string				SiteUrl { get; set; }
		public ICmsData				SiteData { get; set; }
		public ICmsData				WebData { get; set; }
		public IEnumerable<ICmsData> WebsData { get; set; }
		public IEnumerable<ICmsData> ListsData { get; set; }
		public IEnumerable<ICmsData> FoldersData { get; set; }
		public CmsUser				User { get; set; }
	}
}
