/*
 * Pairs a write-only integer StartId with a read-only integer NextId.
 */
namespace DalveRo.Library
{
	public interface ISequencer
	{
		int StartId { set; }
		
		int NextId { get; }
	}
}
