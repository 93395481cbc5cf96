/*
 * Contract for one filter: combiner, field, selector, value, and its CAML and XML forms.
 */
using System.Xml.Linq;
using DalveRo.Library.Condition.Operator;

namespace DalveRo.SP.Domain.Search.Plan
{
	public interface ISearchFilter
	{
		LogicOperator Combiner{get;}
		ISearchField Field{get;}
		SelectOperator Selector{get;}
		string Value{get;}
		string Caml{get;}
		XElement Save();
	}
}
