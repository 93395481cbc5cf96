/*
 * Pairs a ShutDown call with a read-only ShuttingDown flag that implementers expose.
 */
namespace DalveRo.Library.Feature
{
	public interface IShutDown
	{
		bool ShuttingDown { get; }
		
		void ShutDown();
	}
}
