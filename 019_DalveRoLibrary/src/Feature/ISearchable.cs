/*
 * Declares a parameterless StartSearch that hands no result back to callers.
 */
namespace DalveRo.Library.Feature
{
	public interface ISearchable
	{
		void StartSearch();
	}
}
