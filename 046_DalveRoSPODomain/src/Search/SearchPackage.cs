/*
 * Search parameters: target containers, a query plan and a WhereTo code; a value outside -1 to 3,
 * such as 7, is stored as 0.
 */
namespace DalveRo.SPO.Domain.Search {
  using System.Collections.Generic;
  using Cms;

  public sealed class SearchPackage {
    private int fWhereTo;
    public IEnumerable<ICmsObject> Containers { get; set; }
    public IQueryPlan QueryPlan { get; set; }

    public int WhereTo {
      get {
        return fWhereTo;
      }
      set {
        if (value < -1 || value > 3)
          value = 0;
        fWhereTo = value;
      }
    }
  }
}
