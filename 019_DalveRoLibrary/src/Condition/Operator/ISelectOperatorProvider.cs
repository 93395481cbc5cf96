/*
 * Supplies NamedSelector lists for text, number, date-time and user fields, and finds the entry
 * for a SelectOperator. An alias name arrives here as its primary member's value.
 */
using System.Collections.Generic;

namespace DalveRo.Library.Condition.Operator
{
	public interface ISelectOperatorProvider
	{
		IEnumerable<NamedSelector> TextSelectors { get; }

		IEnumerable<NamedSelector> NumberSelectors { get; }

		IEnumerable<NamedSelector> DateTimeSelectors { get; }

		IEnumerable<NamedSelector> UserSelectors { get; }

		NamedSelector Find(SelectOperator selectOperator);
	}
}
