/*
 * Sort takes a target name and a SortDirection; implementers set the bool result.
 */
using DalveRo.Library.Model;

namespace DalveRo.Library.Feature
{
	public interface ISortable
	{
		bool Sort(string target, SortDirection direction);
	}
}
