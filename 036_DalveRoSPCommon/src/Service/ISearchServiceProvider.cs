/*
 * Exposes a search service; ISearchService.CreateRootViewModel takes one as its argument.
 */
namespace DalveRo.SP.Common.Service
{
    public interface ISearchServiceProvider
    {
        ISearchService SearchService { get; }
    }
}
