/*
 * Declares a parameterless Initialize step that callers invoke on an implementer.
 */
namespace DalveRo.Library.Feature
{
	public interface IInitializable
	{
		void Initialize();
	}
}
