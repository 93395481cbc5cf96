/*
 * Contract for a plan's display and order-by fields, the field names to query, and their CAML and
 * XML forms.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace DalveRo.SP.Domain.Search.Plan
{
	public interface ISearchFields
	{
		IEnumerable<ISearchField> DisplayFields{get;}
		IEnumerable<ISearchField> OrderByFields{get;}
		IEnumerable<string> QueryFieldNames{get;}
		string ViewFieldsCaml{get;}
		string OrderByCaml{get;}
		IEnumerable<XElement> Save();
	}
}
