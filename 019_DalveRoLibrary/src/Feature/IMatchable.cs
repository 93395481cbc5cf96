/*
 * T is contravariant, so an IMatchable of a base type serves derived types.
 */
namespace DalveRo.Library.Feature
{
	public interface IMatchable<in T>
	{
		bool MatchTo(T other);
	}
}
