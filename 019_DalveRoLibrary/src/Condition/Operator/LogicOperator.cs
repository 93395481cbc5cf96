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
		Or
	}
}
