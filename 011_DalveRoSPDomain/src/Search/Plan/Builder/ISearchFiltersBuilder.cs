/*
 * Fluent contract for collecting a plan's filters, each made of a combiner, field, selector and
 * value, or for reading them from XML.
 */
using System.Xml.Linq;
using DalveRo.Library.Condition.Operator;
using DalveRo.Library.Profile;

namespace DalveRo.SP.Domain.Search.Plan.Builder
{
	public interface ISearchFiltersBuilder
	{
		ISearchFiltersBuilder Prepare();
		ISearchFiltersBuilder AddFilter( LogicOperator combiner, IFieldInfo field, SelectOperator selector, string value );
		ISearchPlanBuilder Build();
		ISearchPlanBuilder Build( XElement filtersElem );
	}
}
