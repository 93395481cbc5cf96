/*
 * Exposes a Parent of the same interface type, so conditions can be chained into a tree.
 */
namespace DalveRo.Library.Condition
{
	public interface ICondition
	{
		ICondition Parent { get; }
	}
}
