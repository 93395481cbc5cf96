/*
 * Contract for a search results view model. It is initialized with a search result and a session,
 * then can be reset, synced with CMS sync results, filtered and sorted, and it exposes the
 * selected object's id.
 */
using DalveRo.Kit;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Search;

namespace DalveRo.SPO.View.Search
{
  public interface IResultsViewModel : IPurgeable
  {
    void Initialize(ISearchResult result, ISession session);
    void Reset();
    void Sync(CmsSyncResult syncResult);
    bool IsFilterVisible
    {
      get; set;
    }
    void ApplyFilters();
    void ClearFilters();
    int SummaryVisibilityMode { set; }
    void ClearSort();
    bool IsBrowser { get; set; }
    CmsId SelectedObjectId { get; }
  }
}
