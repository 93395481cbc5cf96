namespace DalveRo.Library.Condition.Operator
{
	/// <summary>
	/// None marks a condition with no combining operator.
	/// </summary>
	public enum LogicOperator
	{
		None,
		Not,
		And,
		Or,

		// Names the SP parts use: the first filter of a plan is combined with nothing.
		Assign = None,
		AND = And,
		OR = Or
	}
}
