/*
 * Query class with no members, so it carries no data.
 */
namespace DalveRo.DS.Common.Queries
{
    public sealed class FetchSearches
    {
    }
}
