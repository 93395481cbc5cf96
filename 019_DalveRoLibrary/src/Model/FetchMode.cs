/*
 * Chooses between fetching the latest version and fetching one specific version.
 */
namespace DalveRo.Library.Model
{
	public enum FetchMode
	{
		LatestVersion,
		SpecificVersion
	}
}
