/*
 * Gathers finished query units from KQL and CAML runs, along with errors, in concurrent bags that
 * parallel runs can add to, then builds one search result from them. Each CAML unit becomes one
 * result for its container. When a KQL unit with the same Id exists, only the CAML rows whose
 * UniqueId appears among the KQL hits are kept, and each kept row gets that hit's highlighted
 * summary. Every object built is passed to the depot to set its lock for the session user. Units
 * added after CreateSearchResult are not in that result.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Search;
using DalveRo.SPO.Domain.Settings;
using DalveRo.SPO.Query.Depot;
using DalveRo.SPO.SharePoint;
using CmsData = DalveRo.SPO.Query.Depot.CmsData;
using CmsObject = DalveRo.SPO.Query.Depot.CmsObject;

namespace DalveRo.SPO.Query.Search {
	internal sealed class QueryResultCollector {
		#region Fields

		private readonly ConcurrentBag<QueryUnit> fKqlUnits = new ConcurrentBag<QueryUnit>();

		private readonly ConcurrentBag<QueryUnit> fCamlUnits = new ConcurrentBag<QueryUnit>();

		private readonly ConcurrentBag<Exception> fErrors = new ConcurrentBag<Exception>();
		private IObjectDepot fDepot;
		private ISettings fSettings;

		#endregion


		#region Constructors

		public QueryResultCollector(IObjectDepot depot, ISettings settings) {
			IObjectDepot objDepot = depot;
			ISettings sets = settings;

			fDepot = objDepot;
			fSettings = sets;
		}

		#endregion


		#region Methods

		public void AddKqlResult(QueryUnit unit) {
			fKqlUnits.Add(unit);
		}

		public void AddCamlResult(QueryUnit unit) {
			fCamlUnits.Add(unit);
		}

		public void AddError(Exception ex) {
			fErrors.Add(ex);
		}

		public ISearchResult CreateSearchResult(ExecuteSearch e) {
			CmsUser user = e.Session.User;
			// Only CAML units produce results; a KQL unit without a CAML unit of the same Id
			// contributes nothing.
			QueryResult[] results = fCamlUnits.Select(unit => _CreateResult(unit, user)).ToArray();

			return new QueryResultGroup { SearchMessage = e, Results = results, Errors = fErrors.ToArray() };
		}

		private QueryResult _CreateResult(QueryUnit camlUnit, CmsUser user) {
			IEnumerable<ICmsObject> objs = _CreateObjects(camlUnit, user);

			return new QueryResult(camlUnit.Container, objs);
		}

		private IEnumerable<ICmsObject> _CreateObjects(QueryUnit camlUnit, CmsUser user) {
			List<ICmsObject> objs = new List<ICmsObject>();

			QueryUnit kqlUnit = _FindKqlUnit(camlUnit);
			// Without a KQL unit, every CAML row becomes an object. With one, the KQL hits act as
			// a filter on the CAML rows.
			if (kqlUnit == null) {
				foreach (var cr in camlUnit.Results) {
					CmsData data = _CreateData(camlUnit, cr, SP.FSObjFieldNames);
					objs.Add(_CreateObject(data, user));
				}
			} else {
				foreach (var cr in camlUnit.Results) {
					// CAML rows hold UniqueId as a Guid; the KQL unit's lookup is keyed by the
					// Guid parsed from its own string UniqueId.
					var result = kqlUnit.Find((Guid) cr["UniqueId"]);
					if (result != null) {
						CmsData data = _CreateData(camlUnit, cr, SP.FSObjFieldNames);
						data.Add("HitHighlightedSummary", result["HitHighlightedSummary"]);
						objs.Add(_CreateObject(data, user));
					}
				}
			}

			return objs;
		}

		#endregion


		#region Internal Methods

		private QueryUnit _FindKqlUnit(QueryUnit camlUnit) {
			// Units are paired by Id; if several KQL units share an Id, any one of them may be
			// returned.
			return fKqlUnits.FirstOrDefault(unit => unit.Id == camlUnit.Id);
		}

		private CmsData _CreateData(QueryUnit unit, IDictionary<string, object> result, IEnumerable<string> fields) {
			// Every object built here is marked as a draft. The row's values go through
			// Factory.Collect with the settings before the container entries are added.
			CmsData data = new CmsData { IsDraft = true };

			result.ForEach(kv => {
				Factory.Collect(kv, data, fSettings);
			});

			// The web, list and root-folder entries come from the unit's container, so every row
			// of a unit gets the same values.
			data.Add("ParentWeb.Id", unit.WebId);
			data.Add("ParentWebUrl", unit.WebRelativeUrl);
			data.Add("RootFolder.ServerRelativeUrl", unit.RootFolderRelativeUrl);
			data.Add("ListId", unit.ListId);

			return data;
		}

		private ICmsObject _CreateObject(ICmsData data, CmsUser user) {
			CmsObject obj = new CmsObject(data);

			fDepot.SetLock(obj, user);

			return obj;
		}

		#endregion
	}
}
