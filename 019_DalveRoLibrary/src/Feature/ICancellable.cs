/*
 * Exposes a read-only Cancelled flag; implementers decide when it turns true.
 */
namespace DalveRo.Library.Feature
{
	public interface ICancellable
	{
		bool Cancelled { get; }
	}
}
