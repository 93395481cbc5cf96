/*
 * Contract for a plan's filter list, with combined query CAML and XML.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace DalveRo.SP.Domain.Search.Plan
{
	public interface ISearchFilters
	{
		IEnumerable<ISearchFilter> Filters{get;}
		string QueryCaml{get;}
		XElement Save();
	}
}
