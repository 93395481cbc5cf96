/*
 * Presents a finished search as its request message, the per-container results and any errors.
 * Display fields fall back to the message's condition fields when none were given. AllObjects
 * flattens each result's objects lazily in result order, and HowMany enumerates them all again on
 * each read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Fields;
using DalveRo.SPO.Domain.Search;

namespace DalveRo.SPO.Query.Search {
	internal sealed class QueryResultGroup : ISearchResult {
		public ExecuteSearch SearchMessage { get; set; }

		public IEnumerable<QueryResult> Results { get; set; }

		public IEnumerable<Exception> Errors { get; set; }

		public bool HasErrors => !Errors.IsEmpty();

		public IEnumerable<IQueryField> DisplayFields => !SearchMessage.DisplayFields.IsEmpty() ? SearchMessage.DisplayFields : SearchMessage.ConditionFields;

		public IEnumerable<ISortableField> OrderFields => SearchMessage.OrderFields;

		public IEnumerable<ICmsObject> AllObjects {
			get {
				foreach (QueryResult r in Results) {
					foreach (var obj in r.Objects) {
						yield return obj;
					}
				}
			}
		}

		public int HowMany => AllObjects.Count();
	}
}
