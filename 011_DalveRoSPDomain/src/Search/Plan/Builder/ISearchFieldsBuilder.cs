/*
 * Fluent contract for collecting display fields and order-by fields, each order-by entry pairing a
 * field with a flag, and for reading both lists from saved elements.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DalveRo.Library.Profile;

namespace DalveRo.SP.Domain.Search.Plan.Builder
{
	public interface ISearchFieldsBuilder
	{
		ISearchFieldsBuilder Prepare();
		ISearchFieldsBuilder AddDisplayFields( IEnumerable<IFieldInfo> fieldsInfo );
		ISearchFieldsBuilder AddOrderByFields( IEnumerable<Tuple<IFieldInfo,bool>> fieldsInfo );
		ISearchPlanBuilder Build();
		ISearchFieldsBuilder BuildDisplayFields( XElement displayElem );
		ISearchPlanBuilder BuildOrderByFields( XElement orderbyElem );
	}
}
