/*
 * Runs one query against one container through a SharePoint client context and reports its rows to
 * a collector. Run uses a KQL search when Kql has text and a CAML list query otherwise; it stores
 * the rows in Results and adds itself to the collector's matching bag. Any exception is added to
 * the collector as an error instead, and Results is then left unset. Find looks up a row by
 * UniqueId through a map built from Results on its first call, so Results must be set by then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.SharePoint;

namespace DalveRo.SPO.Query.Search {
	internal sealed class QueryUnit {
		/// <summary>
		/// Built once from Results and keyed by each row's UniqueId.
		/// </summary>
		private IDictionary<Guid, IDictionary<string, object>> fResultMap;

		#region Properties

		public string Id { get; set; }

		/// <summary>
		/// Used only by the KQL path.
		/// </summary>
		public int RowLimit { get; set; } = Constants.RowLimit;

		public ICmsObject Container { get; set; }

		public ISession Session { get; set; }

		public DalveRo.SPO.SharePoint.IService Sp { get; set; }

		public string Kql { get; set; }

		public string Caml { get; set; }

		public int SnippetLength { get; set; }

		public QueryResultCollector Collector { get; set; }

		public IEnumerable<IDictionary<string, object>> Results { get; private set; }

		public string WebId => Container.WebId;

		public string ListId => Container.ListId;

		public string WebRelativeUrl => Container.WebRelativeUrl;

		public string RootFolderRelativeUrl => Container.RootFolderRelativeUrl;

		/// <summary>
		/// new Guid throws FormatException if the container's id is not GUID text, and that error
		/// reaches the collector through Run.
		/// </summary>
		private Guid WebGuid => new Guid(Container.WebId);

		private Guid ListGuid => new Guid(Container.ListId);

		private string ServerRelativeUrl => Container.ServerRelativeUrl;

		#endregion


		#region Methods

		public void Run() {
			try {
				// The context is created per run and disposed of once the query has finished.
				using (var spCtx = Sp.CreateContext(Session)) {
					if (Kql.HasValue()) {
						_RunKql(spCtx);
					} else {
						_RunCaml(spCtx);
					}
				}
			} catch (Exception e) {
				Collector.AddError(e);
			}
		}

		public IDictionary<string, object> Find(Guid uid) {
			_EnsureResultMap();

			fResultMap.TryGetValue(uid, out var result);

			return result;
		}

		#endregion


		#region Internal Methods

		private void _RunKql(Microsoft.SharePoint.Client.ClientContext spCtx) {
			// The query is scoped by the container's path in its text, and RowLimit caps hits (500
			// by default).
			var query = new Microsoft.SharePoint.Client.Search.Query.KeywordQuery(spCtx) {
				QueryText = Kql,
				RowLimit = RowLimit
			};

			var executor = new Microsoft.SharePoint.Client.Search.Query.SearchExecutor(spCtx);
			var result = executor.ExecuteQuery(query);
			spCtx.ExecuteQuery();

			// Only the first result table from the search is used as the unit's rows.
			Results = result.Value[0].ResultRows;
			Collector.AddKqlResult(this);
		}

		private void _RunCaml(Microsoft.SharePoint.Client.ClientContext spCtx) {
			// Dates come back without UTC conversion, and the query is confined to the container's
			// folder.
			var camlq = new Microsoft.SharePoint.Client.CamlQuery {
				DatesInUtc = false,
				AllowIncrementalResults = true,
				FolderServerRelativeUrl = ServerRelativeUrl,
				ViewXml = Caml
			};

			var list = spCtx.Web.Lists.GetById(ListGuid);
			var items = list.GetItems(camlq);
			spCtx.Load(items);

			spCtx.ExecuteQuery();

			// Each row is one list item's field-value dictionary.
			Results = items.Select(item => item.FieldValues).ToArray();
			Collector.AddCamlResult(this);
		}

		private void _EnsureResultMap() {
			if (fResultMap == null) {
				// KQL rows hold UniqueId as a string. A row without it, with text that is not a
				// GUID, or with a duplicate key makes this throw.
				fResultMap = Results.ToDictionary(r => {
					string uniqueId = (string) r["UniqueId"];

					return Guid.Parse(uniqueId);
				}, r => r);
			}
		}

		#endregion
	}
}
