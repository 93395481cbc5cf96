namespace DalveRo.SP.Common.ViewData
{
    /// <summary>
    /// View data of one search result: a container of the items the search found.
    /// </summary>
    public interface ISearchResultNodeViewData : IPseudoContainerViewData
    {
    }

    /// <summary>
    /// View data of the search history's root, whose children are the search results.
    /// </summary>
    public interface ISearchHistoryNodeViewData : IPseudoContainerViewData
    {
    }
}
