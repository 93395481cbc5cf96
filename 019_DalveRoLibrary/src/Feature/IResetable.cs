/*
 * Declares a parameterless Reset that callers invoke on an implementer.
 */
namespace DalveRo.Library.Feature
{
	public interface IResetable
	{
		void Reset();
	}
}
