/*
 * Lists the named logic combiners and finds the named entry for a given LogicOperator value.
 */
using System.Collections.Generic;

namespace DalveRo.Library.Condition.Operator
{
	public interface ILogicOperatorProvider
	{
		IEnumerable<NamedLogicOperator> Combiners { get; }

		NamedLogicOperator Find(LogicOperator logicOperator);
	}
}
