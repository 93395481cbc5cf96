/*
 * Runs a search over every container in a package and publishes its outcome. Run(ExecuteSearch)
 * builds one CAML view from the query plan, gives each container its own session and a CAML unit,
 * plus a KQL unit when the plan has KQL, and runs them in parallel into one shared collector. When
 * all finish, _Done builds the result on the main thread, publishes failure or success, then calls
 * the detach callback.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using DalveRo.Kit.Async;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Search;
using DalveRo.SPO.Domain.Settings;
using DalveRo.SPO.Query.Depot;
using DalveRo.SPO.Query.Search;

namespace DalveRo.SPO.Query.Providers
{
	internal sealed class QueryExecutor : ProviderBase
	{
		private readonly CamlBuilder fCaml = new CamlBuilder();

		private readonly KQLBuilder fKQL = new KQLBuilder();
		private ExecuteSearch fMessage;

		private QueryResultCollector fCollector;
		private Action<QueryExecutor> fDetach;
		private ISettings fSettings;

		public QueryExecutor(IProviderServices services, IObjectDepot depot, ISettings settings, Action<QueryExecutor> detach)
			: base(services)
		{
			fSettings = settings;
			fCollector = new QueryResultCollector(depot, settings);
			fDetach = detach;
		}

		protected override void Dispose(bool disposing) =>
			this.Nullify();

		#region Search

		public void Run(ExecuteSearch e)
		{
			// Stored first because _Parallel and _Done read its cancellation flag and _Done builds
			// the result from it; the synchronous Run(units) also relies on it being set.
			fMessage = e;
			var units = _CreateUnits(e.Package, e.Session);
			RunAsync(units);
		}

		private IEnumerable<QueryUnit> _CreateUnits(SearchPackage pkg, ISession session)
		{
			var plan = pkg.QueryPlan;
			var view = fCaml.BuildView(plan);
			var units = new List<QueryUnit>();

			Logger.InfoXml(view);

			foreach (var item in pkg.Containers)
			{
				// The KQL and CAML units for one container share this id.
				var queryId = "QueryUnit".Id();
				var newSess = session.Create(item);

				if (plan.HasKQL)
				{
					var kql = fKQL.Build(plan.KQL, item, newSess);
					Logger.Info(kql);
					units.Add(new QueryUnit
					{
						Id = queryId,
						Container = item,
						Session = newSess,
						Sp = Sp,
						Kql = kql,
						RowLimit = plan.RowLimit,
						SnippetLength = fSettings.SearchKQLSnippetLength,
						Collector = fCollector
					});
				}

				units.Add(new QueryUnit
				{
					Id = queryId,
					Container = item,
					Session = newSess,
					Sp = Sp,
					Caml = view,
					RowLimit = plan.RowLimit,
					Collector = fCollector
				});
			}

			return units;
		}

		public void Run(IEnumerable<QueryUnit> units)
		{
			foreach (var item in units)
				item.Run();

			_Done(null);
		}

		public void RunAsync(IEnumerable<QueryUnit> units)
		{
			var t = _Parallel(units);
			t.ContinueOnMainThread(_Done);
		}

		private async Task _Parallel(IEnumerable<QueryUnit> units)
		{
			var allTasks = new List<Task>();
			// At most four units run at once; with ten units the fifth waits until one of the
			// first four releases its slot.
			var throttler = new SemaphoreSlim(initialCount: 4);

			foreach (var item in units)
			{
				// Cancellation stops scheduling here and is checked again inside each task for
				// units already queued.
				if (fMessage.IsCancelled) break;

				await throttler.WaitAsync();
				allTasks.Add(Task.Run(() =>
				{
					try
					{
						if (fMessage.IsCancelled) return;
						item.Run();
					}
					finally
					{
						// Released in finally so a throwing unit still frees its slot.
						throttler.Release();
					}
				}));
			}

			await Task.WhenAll(allTasks);
		}

		private void _Done(Task t)
		{
			try
			{
				if (fMessage.IsCancelled) return;

				var result = fCollector.CreateSearchResult(fMessage);
				if (result.HasErrors)
					PubSub.Publish(new SearchFailed(fMessage, result.Errors));
				else
					PubSub.Publish(new Domain.Search.SearchDone(fMessage, result));
			}
			finally
			{
				// Detach runs even when the search was cancelled or publishing throws.
				fDetach(this);
			}
		}

		#endregion
	}
}
