/*
 * Exposes a saved search's object id and name by reading r_object_id and object_name from the
 * wrapped ICmsData.
 */
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Query.Search
{
  internal sealed class SavedSearch : IDfSearch
  {
    public SavedSearch(ICmsData data)
    {
      fData = data;
    }

    public string ObjectId
    {
      get { return fData.Get("r_object_id"); }
    }

    public string Name
    {
      get { return fData.Get("object_name"); }
    }

    private ICmsData fData;
  }
}
