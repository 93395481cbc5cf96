/*
 * Declares a Dispose method of its own; the interface does not extend IDisposable.
 */
namespace DalveRo.Library
{
	public interface ILibraryResolver
	{
		void Dispose();
	}
}
