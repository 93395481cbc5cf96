using DalveRo.SP.Common.Model;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.SP.ViewModel {

  internal sealed partial class SearchResultNodeViewModel : XContainerViewModel {

    /// <summary>
    /// A search result node is identified by its result id, which names the plan and the list
    /// it ran on.
    /// </summary>
    private ISearchResultId _SearchResultId {
      get { return (ISearchResultId)Id; }
    }
  }
}
