/*
 * Pairs a container with the CMS objects a query found in it. Both values are set once in the
 * constructor and are read-only afterward.
 */
using System.Collections.Generic;
using DalveRo.SPO.Domain.Cms;

namespace DalveRo.SPO.Query.Search {
	internal sealed class QueryResult {
		#region Constructors

		public QueryResult(ICmsObject container, IEnumerable<ICmsObject> objs) {
			ICmsObject cont = container;
			IEnumerable<ICmsObject> objects = objs;
			Container = cont;
			Objects = objects;
		}

		#endregion


		#region Properties

		public ICmsObject Container { get; }

		public IEnumerable<ICmsObject> Objects { get; }

		#endregion
	}
}
